/*
 * Singleton component that keeps a Socket.IO connection to the realtime server and republishes its
 * events as static C# events. Connect runs on every login success, builds the URL from the host
 * asset plus the profile id, registers handlers and connects. Outgoing emits made before the
 * connection opens are queued and sent when "open" arrives. Incoming chat, join/leave and brag
 * payloads are decoded into message objects and raised on both their own event and the shared
 * OnMsg.
 */
using System.Collections.Generic;
using UnityEngine;
using Vellatix.Json;
using System;
using SocketIO;

namespace Vellatix.Duels
{
    public class Realtime : Singleton<Realtime>
    {
        /// <summary>
        /// Raised for every chat, join/leave and brag message, always after the type-specific
        /// event.
        /// </summary>
        public static event Action<RealtimeEvent> OnMsg;
        public static event Action<ChatPlayerMessage> OnClanMsg;
        public static event Action<ChatJoinLeaveMessage> OnClanJoinLeave;
        public static event Action<ChatPartMessage> OnClanBrag;
        public static event Action<int> OnOnlineAmountChanged;
        public static event Action OnGroupUpdated;

        public static event Action OnConnectionStateChanged;

        [SerializeField]
        RealtimeServerHostInfo serverInfo;

        [Serializable]
        struct EmitCommand
        {
            public string name;
            public JSONObject data;
        }

        /// <summary>
        /// Set true only in the open handler; isConnected needs it as well as the socket's own
        /// flag, so emits keep queuing until "open" fires.
        /// </summary>
        bool isOpen = false;

        protected override Realtime GetThis()
        {
            return this;
        }

        SocketIOComponent _sio;
        /// <summary>
        /// While serverInfo is assigned, each read finds or adds the SocketIOComponent on this
        /// object; with no serverInfo it returns whatever _sio already holds, possibly null.
        /// </summary>
        public SocketIOComponent sio
        {
            get
            {
                if (serverInfo != null)
                {
                    _sio = GetComponent<SocketIOComponent>();
                    if (_sio == null)
                    {
                        _sio = gameObject.AddComponent<SocketIOComponent>();
                    }
                }
                return _sio;
            }

        }

        /// <summary>
        /// FIFO queue of emits waiting for the connection to open.
        /// </summary>
        Queue<EmitCommand> _deferredEmits = new Queue<EmitCommand>();

        void Start()
        {
            Debug.Log("Socked io init: " + sio);
        }

        void OnEnable()
        {
            App.OnLoginSuccess += Connect;
        }

        void OnDisable()
        {
            App.OnLoginSuccess -= Connect;
        }

        void Emit(EmitCommand command)
        {
            Emit(command.name, command.data);
        }

        /// <summary>
        /// Sends at once when connected, otherwise enqueues the name and payload for the open
        /// handler to replay.
        /// </summary>
        void Emit(string name, JSONObject data)
        {
            if (isConnected)
            {
                _sio.Emit(name, data);
            }
            else
            {
                Debug.Log("SIO:Deffered:" + name);
                _deferredEmits.Enqueue(new EmitCommand { name = name, data = data });
            }
        }

        public void Connect()
        {
            // Appends the profile id to the connection string's query, which already begins with
            // "?", so it becomes one more parameter.
            sio.url = serverInfo.connectionString + "&pid=" + Singleton<App>.instance.profile.id;

            sio.Init();

            // Close and error only notify listeners; isConnected then rests on the socket's own
            // IsConnected flag.
            sio.On("open", OnConnectionOpen);
            sio.On("close", OnConnectionStateChange);
            sio.On("error", OnConnectionStateChange);

            sio.On("msg", OnClanMsgHandler);
            sio.On("sysmsg", OnClanJoinLeaveHandler);
            sio.On("brag", OnClanBragHandler);
            sio.On("online", OnClanMemberOnline);
            sio.On("offline", OnClanMemberOffline);
            sio.On("gupdate", OnGroupUpdate);

            sio.Connect();
        }

        public bool isConnected
        {
            // False when no socket component exists yet.
            get { return _sio != null ? _sio.IsConnected && isOpen : false; }
        }

        /// <summary>
        /// Sends "joinGroup" with a single "gid" field; before the connection opens the request is
        /// queued rather than lost.
        /// </summary>
        public void SubscribeForGroupChanges(string gid)
        {
            Dictionary<string, string> param = new Dictionary<string, string>();
            param["gid"] = gid;

            Debug.Log("SIO:Subscribe for group : " + gid);

            Emit("joinGroup", new JSONObject(param));
        }

        void OnConnectionOpen(SocketIOEvent ev)
        {
            Debug.Log("SIO:" + ev.ToString());
            isOpen = true;
            // Drains the queue in FIFO order through Emit, which checks isConnected again for each
            // command.
            if (_deferredEmits.Count > 0)
            {
                while (_deferredEmits.Count > 0)
                {
                    Emit(_deferredEmits.Dequeue());
                }
            }

            OnConnectionStateChanged.SafeInvoke();
        }

        void OnConnectionClose(SocketIOEvent ev)
        {
            Debug.Log("SIO:" + ev.ToString());
            isOpen = false;

            OnConnectionStateChanged.SafeInvoke();
        }

        void OnConnectionStateChange(SocketIOEvent ev)
        {
            Debug.Log("SIO:" + ev.ToString());

            OnConnectionStateChanged.SafeInvoke();
        }

        void OnClanMsgHandler(SocketIOEvent ev)
        {
            // The payload is turned back into text and parsed with MiniJSON into a dictionary so
            // the shared JSON decoding can build the message.
            var d = MiniJSON.jsonDecode(ev.data.ToString()) as IDictionary<string, object>;

            var msg = JsonCodingUtils.CreateDecoding<ChatPlayerMessage>(d);
            OnClanMsg.SafeInvoke(msg);
            OnMsg.SafeInvoke(msg);
        }

        void OnClanJoinLeaveHandler(SocketIOEvent ev)
        {
            var d = MiniJSON.jsonDecode(ev.data.ToString()) as IDictionary<string, object>;

            var msg = JsonCodingUtils.CreateDecoding<ChatJoinLeaveMessage>(d);
            OnClanJoinLeave.SafeInvoke(msg);
            OnMsg.SafeInvoke(msg);
        }

        void OnClanBragHandler(SocketIOEvent ev)
        {
            var d = MiniJSON.jsonDecode(ev.data.ToString()) as IDictionary<string, object>;

            var msg = JsonCodingUtils.CreateDecoding<ChatPartMessage>(d);
            OnClanBrag.SafeInvoke(msg);
            OnMsg.SafeInvoke(msg);
        }

        void OnClanMemberOnline(SocketIOEvent ev)
        {
            // Online and offline carry no count: they raise +1 or -1 and ignore the payload, so
            // listeners keep the running total.
            OnOnlineAmountChanged.SafeInvoke(1);
        }

        void OnClanMemberOffline(SocketIOEvent ev)
        {
            OnOnlineAmountChanged.SafeInvoke(-1);
        }

        void OnGroupUpdate(SocketIOEvent ev)
        {
            Debug.Log("SIO:" + ev.ToString());
            OnGroupUpdated.SafeInvoke();
        }
    }
}
