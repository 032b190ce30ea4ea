// Stand-in for Netcode's Unity Transport: it keeps the relay server data it is given.
using Unity.Networking.Transport.Relay;
using UnityEngine;

namespace Unity.Netcode.Transports.UTP
{
    public class UnityTransport : MonoBehaviour
    {
        public RelayServerData RelayServerData { get; private set; }

        public void SetRelayServerData(RelayServerData serverData)
        {
            RelayServerData = serverData;
        }
    }
}
