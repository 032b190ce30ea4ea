// Stand-in for Unity's relay service: an allocation is a new id, its join code the id's first six
// characters, and any well-formed code (six letters or digits) gives a join allocation.
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Unity.Services.Relay.Models;

namespace Unity.Services.Relay
{
    public class RelayService
    {
        public static RelayService Instance { get; } = new RelayService();

        public Task<Allocation> CreateAllocationAsync(int maxConnections)
        {
            return Task.FromResult(new Allocation { AllocationId = Guid.NewGuid() });
        }

        public Task<string> GetJoinCodeAsync(Guid allocationId)
        {
            return Task.FromResult(allocationId.ToString("N").Substring(0, 6).ToUpperInvariant());
        }

        public Task<JoinAllocation> JoinAllocationAsync(string joinCode)
        {
            if (!Regex.IsMatch(joinCode, "^[0-9A-Z]{6}$"))
            {
                throw new RelayServiceException($"Join code {joinCode} is not valid");
            }
            return Task.FromResult(new JoinAllocation { AllocationId = Guid.NewGuid() });
        }
    }

    public class RelayServiceException : Exception
    {
        public RelayServiceException(string message) : base(message)
        {
        }
    }
}

namespace Unity.Services.Relay.Models
{
    public class Allocation
    {
        public Guid AllocationId { get; set; }
    }

    public class JoinAllocation
    {
        public Guid AllocationId { get; set; }
    }
}
