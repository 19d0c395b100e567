// Stand-in for Firebase Cloud Messaging (Firebase.Messaging): each TokenReceived handler gets the local registration token when it is added; no message arrives.
using System;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; private set; }

        internal TokenReceivedEventArgs(string token)
        {
            Token = token;
        }
    }

    public sealed class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
        // Stand-in only: the registration token of this device.
        public static string LocalToken = "local-registration-token";

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { value(null, new TokenReceivedEventArgs(LocalToken)); }
            remove { }
        }
    }
}
