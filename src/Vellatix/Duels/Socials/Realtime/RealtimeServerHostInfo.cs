using UnityEngine;

namespace Vellatix.Duels
{
    public class RealtimeServerHostInfo : ScriptableObject
    {
        [SerializeField]
        string _host;

        [SerializeField] string _protocoll = "ws";

        [SerializeField] int _port = 8080;

        [SerializeField] string _params = "socket.io/?EIO=4&transport=websocket";

        public string connectionString
        {
            get
            {
                return string.Format("{0}://{1}:{2}/{3}", _protocoll, _host, _port, _params);
            }
        }
    }
}
