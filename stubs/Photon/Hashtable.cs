// Stand-in for the Photon client library's (Photon3Unity3D) Hashtable and peer classes, and PUN
// classic's NetworkingPeer: a dictionary that answers null for a missing key; the peer only keeps
// the settings it is given.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; TryGetValue(key, out value); return value; }
            set { base[key] = value; }
        }
    }

    public class PhotonPeer
    {
        public int DisconnectTimeout { get; set; }
        public int SentCountAllowance { get; set; }
    }

    public class LoadBalancingPeer : PhotonPeer
    {
    }
}

public class NetworkingPeer : ExitGames.Client.Photon.LoadBalancingPeer
{
}
