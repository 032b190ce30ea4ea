// Stand-in for Unity's lobby service. Its lobbies live in one JSON file, in the machine's temp folder unless
// FilePath says otherwise, so copies of the game on one machine meet there as players on the service do.
// The signed-in player (AuthenticationService) is the one who creates, joins or quick-joins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Unity.Services.Authentication;
using Unity.Services.Lobbies.Models;

namespace Unity.Services.Lobbies
{
    public class LobbyService
    {
        public static LobbyService Instance { get; } = new LobbyService();

        public string FilePath { get; set; } = Path.Combine(Path.GetTempPath(), "lobbies.json");

        public Task<Lobby> CreateLobbyAsync(string lobbyName, int maxPlayers, CreateLobbyOptions options)
        {
            Lobby lobby = new Lobby
            {
                Id = Guid.NewGuid().ToString("N"),
                Name = lobbyName,
                MaxPlayers = maxPlayers,
                IsPrivate = options.IsPrivate,
                Data = options.Data,
                LastUpdated = DateTime.UtcNow
            };
            lobby.Players.Add(SignedInPlayer(options.Player));
            return Task.FromResult(Change(lobbies =>
            {
                lobbies.Add(lobby);
                return lobby;
            }));
        }

        public Task<Lobby> GetLobbyAsync(string lobbyId)
        {
            return Task.FromResult(Change(lobbies => Find(lobbies, lobbyId), false));
        }

        /// <summary>
        /// Only LastUpdated is stamped. Nothing in this stub hides or removes a lobby that goes
        /// without heartbeats, unlike the service, where such a lobby stops showing in queries.
        /// </summary>
        public Task SendHeartbeatPingAsync(string lobbyId)
        {
            return Task.FromResult(Change(lobbies => Find(lobbies, lobbyId).LastUpdated = DateTime.UtcNow));
        }

        public Task<QueryResponse> QueryLobbiesAsync(QueryLobbiesOptions options)
        {
            return Task.FromResult(Change(lobbies =>
            {
                IEnumerable<Lobby> found = lobbies.Where(l => !l.IsPrivate);
                foreach (QueryFilter filter in options.Filters)
                {
                    // Every filter acts as "at least Value" on AvailableSlots, whatever field or
                    // operator it names. The service honours each filter's own field and operator.
                    found = found.Where(l => Field(l, filter.Field) >= int.Parse(filter.Value));
                }
                foreach (QueryOrder order in options.Order)
                {
                    found = order.Asc ? found.OrderBy(l => Field(l, order.Field)) : found.OrderByDescending(l => Field(l, order.Field));
                }
                return new QueryResponse { Results = found.ToList() };
            }, false));
        }

        public Task<Lobby> JoinLobbyByIdAsync(string lobbyId, JoinLobbyByIdOptions options)
        {
            return Task.FromResult(Change(lobbies => Join(Find(lobbies, lobbyId), options.Player)));
        }

        public Task<Lobby> QuickJoinLobbyAsync(QuickJoinLobbyOptions options)
        {
            return Task.FromResult(Change(lobbies =>
            {
                Lobby lobby = lobbies.FirstOrDefault(l => !l.IsPrivate && l.AvailableSlots > 0);
                if (lobby == null)
                {
                    throw new LobbyServiceException("No lobby with room to quick-join");
                }
                return Join(lobby, options.Player);
            }));
        }

        public Task RemovePlayerAsync(string lobbyId, string playerId)
        {
            return Task.FromResult(Change(lobbies =>
            {
                Lobby lobby = Find(lobbies, lobbyId);
                lobby.Players.RemoveAll(p => p.Id == playerId);
                lobby.LastUpdated = DateTime.UtcNow;
                return lobby.Players.Count == 0 && lobbies.Remove(lobby);
            }));
        }

        static int Field(Lobby lobby, QueryFilter.FieldOptions field)
        {
            return lobby.AvailableSlots;
        }

        static int Field(Lobby lobby, QueryOrder.FieldOptions field)
        {
            return lobby.AvailableSlots;
        }

        static Lobby Find(List<Lobby> lobbies, string lobbyId)
        {
            return lobbies.Find(l => l.Id == lobbyId) ?? throw new LobbyServiceException($"Lobby {lobbyId} not found");
        }

        static Lobby Join(Lobby lobby, Player player)
        {
            if (lobby.AvailableSlots <= 0)
            {
                throw new LobbyServiceException($"Lobby {lobby.Name} is full");
            }
            lobby.Players.Add(SignedInPlayer(player));
            lobby.LastUpdated = DateTime.UtcNow;
            return lobby;
        }

        static Player SignedInPlayer(Player player)
        {
            return new Player { Id = AuthenticationService.Instance.PlayerId, Data = player?.Data };
        }

        // Reads the lobbies, changes them and writes them back unless only read, holding the file against the other copies.
        T Change<T>(Func<List<Lobby>, T> change, bool write = true)
        {
            for (int attempt = 0; ; attempt++)
            {
                FileStream file;
                try
                {
                    file = new FileStream(FilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 200)
                {
                    Thread.Sleep(10);
                    continue;
                }
                using (file)
                {
                    List<Lobby> lobbies = file.Length == 0 ? new List<Lobby>() : JsonSerializer.Deserialize<List<Lobby>>(file);
                    T result = change(lobbies);
                    if (write)
                    {
                        file.SetLength(0);
                        JsonSerializer.Serialize(file, lobbies);
                    }
                    return result;
                }
            }
        }
    }

    public static class Lobbies
    {
        public static LobbyService Instance => LobbyService.Instance;
    }

    public class LobbyServiceException : Exception
    {
        public LobbyServiceException(string message) : base(message)
        {
        }
    }

    public class CreateLobbyOptions
    {
        public bool IsPrivate { get; set; }
        public Player Player { get; set; }
        public Dictionary<string, DataObject> Data { get; set; }
    }

    public class QueryLobbiesOptions
    {
        public List<QueryFilter> Filters { get; set; }
        public List<QueryOrder> Order { get; set; }
    }

    public class JoinLobbyByIdOptions
    {
        public Player Player { get; set; }
    }

    public class QuickJoinLobbyOptions
    {
        public Player Player { get; set; }
    }
}
