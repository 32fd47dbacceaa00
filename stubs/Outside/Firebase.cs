// Stand-in for the push-notification SDK (Firebase.Messaging): its events are raised by nobody
// but a test's own call to Receive*.
using System;

namespace Firebase.Messaging
{
    /// <summary>
    /// FirebaseMessage carries only From in this stub. Firebase's class also holds the message's
    /// data and notification.
    /// </summary>
    public class FirebaseMessage
    {
        public string From { get; set; }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; private set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public static void ReceiveToken(string token)
        {
            var handler = TokenReceived;
            if (handler != null) handler(null, new TokenReceivedEventArgs(token));
        }

        public static void ReceiveMessage(string from)
        {
            var handler = MessageReceived;
            if (handler != null) handler(null, new MessageReceivedEventArgs(new FirebaseMessage { From = from }));
        }
    }
}
