// Stand-in for the BestHTTP networking plugin: a text WebSocket over System.Net.WebSockets, whose
// events are raised on the frame loop's thread; and the types that the client's BestHTTP files
// name, declared without members.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest { }
    public class HTTPResponse { }
    internal class ConnectionBase { }
}

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket
    {
        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        readonly Uri uri;
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
        volatile bool closedByUs;

        public WebSocket(Uri uri)
        {
            this.uri = uri;
        }

        public void Open()
        {
            Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                await socket.ConnectAsync(uri, CancellationToken.None);
                EngineHost.Post(() => { if (OnOpen != null) OnOpen(this); });
                var buffer = new byte[8192];
                var text = new StringBuilder();
                while (true)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // A close frame without a status reads as code 0, as the plugin reports it.
                        ushort code = result.CloseStatus == null || result.CloseStatus == WebSocketCloseStatus.Empty ? (ushort)0 : (ushort)result.CloseStatus.Value;
                        string reason = result.CloseStatusDescription ?? string.Empty;
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None); } catch (Exception) { }
                        EngineHost.Post(() => { if (OnClosed != null) OnClosed(this, code, reason); });
                        return;
                    }
                    text.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (result.EndOfMessage)
                    {
                        string message = text.ToString();
                        text.Clear();
                        EngineHost.Post(() => { if (OnMessage != null) OnMessage(this, message); });
                    }
                }
            }
            catch (Exception ex)
            {
                if (closedByUs)
                    return;
                EngineHost.Post(() => { if (OnError != null) OnError(this, ex); });
            }
        }

        public void Send(string message)
        {
            var bytes = Encoding.UTF8.GetBytes(message);
            Task.Run(async () =>
            {
                await sending.WaitAsync();
                try { await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None); }
                catch (Exception) { }
                finally { sending.Release(); }
            });
        }

        public void Close()
        {
            closedByUs = true;
            Task.Run(async () =>
            {
                try { await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None); }
                catch (Exception) { socket.Abort(); }
            });
        }
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrameReader { }
}

namespace BestHTTP.SignalR
{
    public class Connection { }
    public enum TransportStates { }
}

namespace BestHTTP.SignalR.Transports
{
    public class TransportBase { }
}

namespace BestHTTP.SignalR.Hubs
{
    public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
    public struct ClientMessage { }
    public class ResultMessage { }
    public class FailureMessage { }
    public class ProgressMessage { }
    public class MethodCallMessage { }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider { }
}

namespace BestHTTP.ServerSentEvents
{
    public class EventSource { }
    public class Message { }
}

namespace BestHTTP.SocketIO
{
    public class Socket { }
    public class Packet { }
}
