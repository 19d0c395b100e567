/*
 * Connects a Socket.IO client on start and logs when the server sends USER_CONNECTED. SendMessage
 * emits BROADCAST_TO_ALL_WORKERS with the message text, reload flag and player id.
 */
using SocketIO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ServerMessageClient : MonoBehaviour
{
    public SocketIOComponent socket;
    public Text message;
    public Toggle reload;
    public Text playerId;

    private void Start()
    {

        socket.On("USER_CONNECTED", OnServerConnected);
        socket.Connect();
    }

    private void OnServerConnected(SocketIOEvent socketIOEvent)
    {
        Debug.Log("Socket IO Connected");
    }

    public void SendMessage()
    {
        // The toggle state is sent as bool text, "True" or "False".
        socket.Emit("BROADCAST_TO_ALL_WORKERS", new JSONObject(new Dictionary<string, string>()
        {
            { "message", message.text },
            { "reload", reload.isOn.ToString() },
            { "player_id", playerId.text }
        }));
    }
}
