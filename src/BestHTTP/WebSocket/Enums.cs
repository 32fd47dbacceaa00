using System;
using System.Collections.Generic;

namespace BestHTTP.WebSocket
{
    /// <summary>
    /// WebSocket delegates all receive the WebSocket instance first, so one handler can serve
    /// several sockets.
    /// </summary>
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketIncompleteFrameDelegate(WebSocket webSocket, Frames.WebSocketFrameReader frame);
    public delegate void OnWebSocketBinaryDelegate(WebSocket webSocket, byte[] data);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
    public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);
    /// <summary>
    /// code is UInt16 because WebSocket close status codes are 16-bit values.
    /// </summary>
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
}

namespace BestHTTP.SignalR
{
    /// <summary>
    /// Handlers get both the old and the new state, so a transition can be checked without storing
    /// the previous value.
    /// </summary>
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnErrorDelegate(Connection connection, string error);

    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnClosedDelegate(Connection connection);

    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);

    /// <summary>
    /// Initial is 0 and Closed is 6; members follow the listed order.
    /// </summary>
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    /// <summary>
    /// Shares its name with BestHTTP.SocketIO.Transports.TransportTypes; here WebSocket is 0, there
    /// it is 1.
    /// </summary>
    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll,
    }

    /// <summary>
    /// KeepAlive is 0, and the others count up in listed order to Progress at 6.
    /// </summary>
    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress,
    }

    /// <summary>
    /// These values reach OnPrepareRequestDelegate, so a handler can treat each request kind
    /// differently.
    /// </summary>
    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    /// <summary>
    /// http://www.asp.net/signalr/overview/signalr-2-0/hubs-api/guide-to-the-api
    /// Protocol 2.2 works for ASP.NET between v2.1.0 and 2.1.2.
    /// 
    /// SignalR 1.2.2 and later defaults to using the Protocol 1.5.
    /// Protocol 1.3 was previously supported by SignalR 1.0, but it's not anymore. 
    /// Protocol 1.2 was previously supported by SignalR 0.5.3. 
    /// Protocol 1.1 was previously supported by SignalR 0.5.2. 
    /// </summary>
    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }
}

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}

namespace BestHTTP.SignalR.Hubs
{
    using BestHTTP.SignalR.Messages;

    /// <summary>
    /// Result, progress and failure callbacks all receive the original ClientMessage, so a reply
    /// can be matched to its call.
    /// </summary>
    public delegate void OnMethodResultDelegate(BestHTTP.SignalR.Hubs.Hub hub, ClientMessage originalMessage, ResultMessage result);
    public delegate void OnMethodCallCallbackDelegate(BestHTTP.SignalR.Hubs.Hub hub, BestHTTP.SignalR.Messages.MethodCallMessage methodCall);
    /// <summary>
    /// args is params, so an empty argument list arrives as an empty array.
    /// </summary>
    public delegate void OnMethodCallDelegate(BestHTTP.SignalR.Hubs.Hub hub, string method, params object[] args);
    public delegate void OnMethodProgressDelegate(BestHTTP.SignalR.Hubs.Hub hub, BestHTTP.SignalR.Messages.ClientMessage originialMessage, BestHTTP.SignalR.Messages.ProgressMessage progress);
    public delegate void OnMethodFailedDelegate(BestHTTP.SignalR.Hubs.Hub hub, ClientMessage originalMessage, FailureMessage error);
}

namespace BestHTTP.SignalR.Authentication
{
    /// <summary>
    /// Failure carries a string reason; success carries only the provider.
    /// </summary>
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
}

namespace BestHTTP.ServerSentEvents
{
    //  ref: http://www.w3.org/TR/eventsource/#readystate

    public enum States
    {
        /// <summary>
        /// Values are explicit from 0 to 5, so reordering members keeps their numbers.
        /// </summary>
        Initial = 0,

        /**
         * The user agent is trying to open a connection but has not yet established one.
         */
        Connecting = 1,

        /**
         * The user agent has an open connection and is dispatching events as it receives them. 
         */
        Open = 2,

        /**
         * The user agent does not have an open connection to the event stream and is in the process of reconnecting
         * after waiting the appropriate reconnection time.
         */
        Retrying = 3,

        /**
         * The user agent is closing the connection, and will after will change state to CLOSED.
         */
        Closing = 4,

        /**
         * The user agent is not trying to open a connection. This is the initial state. If the object's close() method
         * was called (or the server returned a non-retry HTTP status), the state will change to this state.
         */
        Closed = 5
    }

    /// <summary>
    /// Called when a new message arrives.
    /// </summary>
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Called when a new general event (like state change, error) happens.
    /// </summary>
    public delegate void OnGeneralEventDelegate(EventSource eventSource);

    /// <summary>
    /// Called when a state change happens.
    /// </summary>
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    /// <summary>
    /// Called when a retry attempt happens.
    /// </summary>
    /// <returns>If true the plugin handles the attempt, otherwise will not try to reconnect to the server.</returns>
    public delegate bool OnRetryDelegate(EventSource eventSource);

    /// <summary>
    /// Called when an event (message, state change, error) happens.
    /// </summary>
    public delegate void OnEventDelegate(EventSource eventSource, Message message);

    /// <summary>
    /// Called when an error happens. This is just a shortcut version for some events(like opened, error, closed).
    /// </summary>
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
}

namespace BestHTTP.Extensions
{
    /// <summary>
    /// OnHeartbeatUpdate receives a TimeSpan argument on each call.
    /// </summary>
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}

namespace BestHTTP.Logger
{
    /// <summary>
    /// Ordered from All 0 to None 5, so numeric comparison follows this listed order.
    /// </summary>
    public enum Loglevels : byte
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None
    }
}

namespace BestHTTP.Forms
{
    /// <summary>
    /// Automatic is 0 and therefore the default form usage.
    /// </summary>
    public enum HTTPFormUsage
    {
        /// <summary>
        /// Applies the following rules:
        /// Unity's WWWForm desided by the type of the passed fields. If there's at least one binary field present, Multipart will be used. Otherwise UrlEncoded will be used. Please note that you still can send binary data with UrlEncoded, because the data in byte[] form will be automatically Base64 encoded, and no url encoding will be applied. Sadly, the receiver server have to know if Base64 data is sent to the server.
        /// </summary>
        Automatic,

        /// <summary>
        /// In this mode the plugin will send a UrlEncoded form to the server. The data will send always Base64 encoded if it's a binary data. Not null accepted field types: string, byte[]
        /// </summary>
        UrlEncoded,

        /// <summary>
        /// With this option you will force the use of multipart content. Not null accepted field types: string, byte[]
        /// </summary>
        Multipart,

        /// <summary>
        /// Uses Unity's WWWForm class. Not null accepted field types: string, byte[]
        /// </summary>
        Unity
    }
}
namespace BestHTTP.SocketIO
{
    /// <summary>
    /// Members keep implicit values from UnknownTransport 0 to Custom 6.
    /// </summary>
    public enum SocketIOErrors
    {
        /// <summary>
        /// Transport not known.
        /// </summary>
        UnknownTransport,

        /// <summary>
        /// Session ID unknown.
        /// </summary>
        UnknownSid,

        /// <summary>
        /// Bad handshake method.
        /// </summary>
        BadHandshakeMethod,

        /// <summary>
        /// Bad request.
        /// </summary>
        BadRequest,

        /// <summary>
        /// Internal server error.
        /// </summary>
        Internal,

        /// <summary>
        /// Error generated by the user program.
        /// </summary>
        User,

        /// <summary>
        /// Custom error generated by the plugin.
        /// </summary>
        Custom,
    }
}

namespace BestHTTP.Authentication
{
    /// <summary>
    /// Unknown is 0, so an unset AuthenticationTypes reads as Unknown.
    /// </summary>
    public enum AuthenticationTypes
    {
        /// <summary>
        /// This authentication is not supported.
        /// </summary>
        Unknown,
        
        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic,

        /// <summary>
        /// Digest Access Authentication.
        /// </summary>
        Digest
    }
}

namespace BestHTTP.Statistics
{
    /// <summary>
    /// Single-bit values combine with |: Connections | Cookies is 5. All is 255 and sets every bit
    /// of the byte.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 1 << 0,
        Cache = 1 << 1,
        Cookies = 1 << 2,
        All = 255
    }
}

namespace BestHTTP.Decompression.Zlib
{
    /// <summary>
    /// Compress is 0 and the default mode.
    /// </summary>
    public enum CompressionMode
    {
        Compress,
        Decompress,
    }

    public enum CompressionStrategy
    {
        Default,
        Filtered,
        HuffmanOnly,
    }

    /// <summary>
    /// None is 0 and Finish is 4, in listed order.
    /// </summary>
    public enum FlushType
    {
        None,
        Partial,
        Sync,
        Full,
        Finish,
    }

    /// <summary>
    /// Values are explicit from 0 to 3, in listed order.
    /// </summary>
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone = 1,
        FinishStarted = 2,
        FinishDone = 3,
    }

    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow,
    }

    /// <summary>
    /// Values start at 1950, so the default value 0 matches no member.
    /// </summary>
    internal enum ZlibStreamFlavor
    {
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}

namespace BestHTTP.SignalR.JsonEncoders
{
    /// <summary>
    /// Shares its name with the SocketIO IJsonEncoder but has different signatures, so one
    /// implementation does not satisfy both.
    /// </summary>
    public interface IJsonEncoder
    {
        string Encode(object obj);
        System.Collections.Generic.IDictionary<string, object> DecodeMessage(string json);
    }
}

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        System.Collections.Generic.List<object> Decode(string json);
        string Encode(System.Collections.Generic.List<object> obj);
    }
}

namespace BestHTTP.SocketIO.Events
{
    /// <summary>
    /// Both callbacks have identical signatures but remain distinct delegate types, so an instance
    /// of one cannot be assigned to the other.
    /// </summary>
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.Transports
{
    /// <summary>
    /// Polling is 0 and the default; WebSocket is 1.
    /// </summary>
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }

    /// <summary>
    /// Connecting is 0; Paused, listed last, is 4.
    /// </summary>
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }
}
