// Stand-in for Unity's authentication service: an anonymous sign-in makes a new player id.
using System;
using System.Threading.Tasks;

namespace Unity.Services.Authentication
{
    public class AuthenticationService
    {
        public static AuthenticationService Instance { get; } = new AuthenticationService();

        public event Action SignedIn;

        public string PlayerId { get; private set; }

        public Task SignInAnonymouslyAsync()
        {
            PlayerId = Guid.NewGuid().ToString("N");
            SignedIn?.Invoke();
            return Task.CompletedTask;
        }
    }
}
