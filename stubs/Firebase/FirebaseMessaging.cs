// Stand-in for Firebase Cloud Messaging (no push service here): the two events exist and are never raised.
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
    }
}
