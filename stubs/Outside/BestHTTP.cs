// Stand-in for the BestHTTP networking plugin: a text WebSocket over System.Net.WebSockets, whose
// events are raised on the frame loop's thread; and the types that the client's BestHTTP files
// name, declared without members.
using System;
using System.IO;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// These types and the others declared without members here are empty in this stub. In BestHTTP
    /// they carry request, response and connection members, so only their names are usable against
    /// this stub.
    /// </summary>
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
        readonly SemaphoreSlim sending = new SemaphoreSlim(1, 1);
        System.Net.WebSockets.WebSocket socket;
        FrameWatch watch;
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
                socket = await Connect();
                EngineHost.Post(() => { if (OnOpen != null) OnOpen(this); });
                var buffer = new byte[8192];
                var text = new StringBuilder();
                while (true)
                {
                    var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        // A close frame without a status reads as code 0, as the plugin reports it.
                        ushort code = watch.EmptyClose || result.CloseStatus == null ? (ushort)0 : (ushort)result.CloseStatus.Value;
                        string reason = result.CloseStatusDescription ?? string.Empty;
                        try { await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None); } catch (Exception) { }
                        if (!closedByUs)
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

        // The upgrade is done by hand so that the incoming frames can be watched: the framework's
        // client reports a close frame without a status as 1000.
        async Task<System.Net.WebSockets.WebSocket> Connect()
        {
            // A wss address gets no TLS here, because the stub opens a plain TCP connection to the
            // host and port. BestHTTP also supports secure WebSocket connections.
            var tcp = new TcpClient();
            await tcp.ConnectAsync(uri.Host, uri.Port);
            var stream = tcp.GetStream();
            string key = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            string request = "GET " + uri.PathAndQuery + " HTTP/1.1\r\nHost: " + uri.Authority + "\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Key: " + key + "\r\nSec-WebSocket-Version: 13\r\n\r\n";
            byte[] bytes = Encoding.ASCII.GetBytes(request);
            await stream.WriteAsync(bytes, 0, bytes.Length);
            var head = new StringBuilder();
            var one = new byte[1];
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                if (await stream.ReadAsync(one, 0, 1) == 0)
                    throw new WebSocketException("Connection closed during the upgrade");
                head.Append((char)one[0]);
            }
            string status = head.ToString().Split('\n')[0].Trim();
            if (!status.Contains(" 101 "))
            {
                tcp.Dispose();
                throw new WebSocketException("Upgrade refused: " + status);
            }
            watch = new FrameWatch(stream);
            return System.Net.WebSockets.WebSocket.CreateFromStream(watch, false, null, TimeSpan.FromSeconds(30));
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
                catch (Exception) { if (socket != null) socket.Abort(); }
            });
        }

        /// <summary>
        /// Passes the connection's bytes through and notes whether a close frame from the server
        /// came without a payload (server frames are unmasked).
        /// </summary>
        class FrameWatch : Stream
        {
            readonly Stream inner;
            int state, opcode, lengthBytes;
            long remaining;
            public volatile bool EmptyClose;

            public FrameWatch(Stream inner) { this.inner = inner; }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = inner.Read(buffer, offset, count);
                Watch(buffer, offset, n);
                return n;
            }

            public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token)
            {
                int n = await inner.ReadAsync(buffer, offset, count, token);
                Watch(buffer, offset, n);
                return n;
            }

            public override async ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken token = default)
            {
                int n = await inner.ReadAsync(buffer, token);
                Watch(buffer.Span.Slice(0, n).ToArray(), 0, n);
                return n;
            }

            void Watch(byte[] data, int offset, int n)
            {
                for (int i = offset; i < offset + n; i++)
                {
                    byte b = data[i];
                    switch (state)
                    {
                        case 0:
                            opcode = b & 0x0F;
                            state = 1;
                            break;
                        case 1:
                            int len = b & 0x7F;
                            if (len >= 126) { lengthBytes = len == 126 ? 2 : 8; remaining = 0; state = 2; }
                            else Payload(len);
                            break;
                        case 2:
                            remaining = (remaining << 8) | b;
                            if (--lengthBytes == 0) Payload(remaining);
                            break;
                        default:
                            if (--remaining == 0) state = 0;
                            break;
                    }
                }
            }

            void Payload(long length)
            {
                if (opcode == 8 && length == 0) EmptyClose = true;
                remaining = length;
                state = length == 0 ? 0 : 3;
            }

            public override void Write(byte[] buffer, int offset, int count) { inner.Write(buffer, offset, count); }
            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken token) { return inner.WriteAsync(buffer, offset, count, token); }
            public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken token = default) { return inner.WriteAsync(buffer, token); }
            public override void Flush() { inner.Flush(); }
            public override Task FlushAsync(CancellationToken token) { return inner.FlushAsync(token); }
            protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}

namespace BestHTTP.WebSocket.Frames
{
    public class WebSocketFrameReader { }
}

namespace BestHTTP.SignalR
{
    /// <summary>
    /// TransportStates has no values in this stub, unlike BestHTTP's, which lists the transport's
    /// states.
    /// </summary>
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
