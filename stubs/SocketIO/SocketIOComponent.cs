// Stand-in for SocketIO for Unity's SocketIOComponent and SocketIOEvent: the socket talks to the
// in-process GameServer stand-in; replies are queued and handed to the On() handlers in Update,
// on the frame after they arrive.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }

        public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        WebSocketSharp.WebSocket ws;
        Dictionary<string, List<Action<SocketIOEvent>>> handlers;
        List<KeyValuePair<int, SocketIOEvent>> queue;

        public WebSocketSharp.WebSocket socket { get { Init(); return ws; } }

        void Awake() { ws = null; Init(); }

        void Init()
        {
            if (ws != null) return;
            ws = new WebSocketSharp.WebSocket();
            handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
            queue = new List<KeyValuePair<int, SocketIOEvent>>();
        }

        /// <summary>
        /// No socket is opened: Connect only sets the connection flag and tells the in-process
        /// server, so IsConnected is already true when Connect returns.
        /// </summary>
        public void Connect() { if (!socket.IsConnected) { ws.IsConnected = true; GameServer.Instance.Connect(this); } }

        public void Close()
        {
            Init();
            queue.Clear();
            if (ws.IsConnected) { ws.IsConnected = false; GameServer.Instance.Disconnect(this); }
        }

        public void Emit(string ev) { Emit(ev, null); }

        public void Emit(string ev, JSONObject data)
        {
            if (socket.IsConnected) GameServer.Instance.Receive(this, ev, data == null ? null : data.ToString());
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            Init();
            if (!handlers.ContainsKey(ev)) handlers[ev] = new List<Action<SocketIOEvent>>();
            handlers[ev].Add(callback);
        }

        internal void Deliver(string ev, string json)
        {
            Init();
            if (ws.IsConnected) queue.Add(new KeyValuePair<int, SocketIOEvent>(Time.frameCount, new SocketIOEvent(ev, json == null ? null : new JSONObject(json))));
        }

        void Update()
        {
            while (queue.Count > 0 && queue[0].Key < Time.frameCount)
            {
                SocketIOEvent e = queue[0].Value;
                queue.RemoveAt(0);
                List<Action<SocketIOEvent>> list;
                if (handlers.TryGetValue(e.name, out list))
                    foreach (var h in list.ToArray())
                        try { h(e); } catch (Exception x) { Debug.LogException(x); }
            }
        }

        void OnDestroy() { Close(); }
    }
}
