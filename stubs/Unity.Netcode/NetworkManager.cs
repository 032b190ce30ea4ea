// Stand-in for Netcode's NetworkManager: it becomes the Singleton when it awakes, and a host or a client
// when started; no game state is sent over the network.
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager Singleton { get; private set; }

        public bool IsHost { get; private set; }
        public bool IsClient { get; private set; }

        void Awake()
        {
            Singleton = this;
        }

        public bool StartHost()
        {
            IsHost = true;
            IsClient = true;
            return true;
        }

        public bool StartClient()
        {
            IsClient = true;
            return true;
        }
    }
}
