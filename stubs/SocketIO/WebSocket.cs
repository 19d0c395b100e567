// Stand-in for the WebSocketSharp.WebSocket bundled with SocketIO for Unity: only the connection
// state, which the in-process SocketIOComponent sets.
namespace WebSocketSharp
{
    public class WebSocket
    {
        public bool IsConnected { get; internal set; }
    }
}
