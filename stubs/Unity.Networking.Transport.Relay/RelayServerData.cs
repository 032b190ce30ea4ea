// Stand-in for Unity Transport's relay server data: which allocation to connect through, and how.
using System;
using Unity.Services.Relay.Models;

namespace Unity.Networking.Transport.Relay
{
    public struct RelayServerData
    {
        public RelayServerData(Allocation allocation, string connectionType)
        {
            AllocationId = allocation.AllocationId;
            ConnectionType = connectionType;
        }

        public RelayServerData(JoinAllocation allocation, string connectionType)
        {
            AllocationId = allocation.AllocationId;
            ConnectionType = connectionType;
        }

        public Guid AllocationId { get; }
        public string ConnectionType { get; }
    }
}
