// Stand-in for Unity Gaming Services' start: there is nothing to reach, so the services are ready at once.
using System.Threading.Tasks;

namespace Unity.Services.Core
{
    public static class UnityServices
    {
        public static Task InitializeAsync()
        {
            return Task.CompletedTask;
        }
    }
}
