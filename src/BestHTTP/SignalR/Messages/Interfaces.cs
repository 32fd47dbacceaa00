using System;

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        /// <summary>
        /// InvocationId is unsigned 64-bit, so ids are never negative.
        /// </summary>
        UInt64 InvocationId { get; }
    }

    public interface IServerMessage
    {
        MessageTypes Type { get; }

        /// <summary>
        /// data arrives as object, so implementers cast it themselves.
        /// </summary>
        void Parse(object data);
    }
}

namespace BestHTTP.SignalR.Hubs
{
    using BestHTTP.SignalR.Messages;

    public interface IHub
    {
        Connection Connection { get; set; }
        void Close();

        /// <returns>true if the message should be sent to the server</returns>
        bool Call(ClientMessage msg);

        /// <param name="msg">The message sent from the server. It's garanteed that msg.Hub is aimed to this hub.</param>
        void OnMessage(IServerMessage msg);

        /// <param name="id">The invocation Id.</param>
        bool HasSentMessageId(UInt64 id);

        void OnMethod(MethodCallMessage msg);
    }
}
