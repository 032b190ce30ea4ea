/*
 * Scene-persistent singleton that wraps Unity Gaming Services for multiplayer. Initialize signs in
 * anonymously. The host then creates a Relay allocation, starts Netcode as host and publishes the
 * relay join code in a new lobby's data. Clients join a lobby by id or through quick join, read
 * that code and start a Netcode client over Relay. Each frame, Update sends a heartbeat for a
 * hosted lobby every 20 s and refreshes the joined lobby snapshot, which NumPlayersInLobby and
 * GetPlayerList read. Initialize should complete first, because sign-in sets localPlayerID, which
 * LeaveLobby uses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Services.Authentication;
using Unity.Services.Core;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay;
using Unity.Services.Relay.Models;
using UnityEngine;

public class NetManager : MonoBehaviour
{
  private const string PLAYER_NAME_KEY = "PlayerName";
  private const string KEY_RELAY_CODE = "StartGame";
  private static NetManager _instance;
  public static NetManager Instance => _instance;

  public string localPlayerID;
  public bool isInitialized;
  public bool isHost;
  public bool isOnline;
  private float heartBeatDelay = 20f;
  private float lobbyUpdatePollDelay = 5f;

  private Lobby hostedLobby;
  private Lobby joinedLobby;
  public string PlayerName;
  public string relayJoinCode;
  private void Start()
  {
    // When a second NetManager appears, for example after its scene is reloaded, it destroys
    // itself, so only the first instance survives.
    if (_instance != null)
    {
      Destroy(gameObject);
    }
    else
    {
      _instance = this;
      DontDestroyOnLoad(gameObject);
    }
  }
  private void Update()
  {
    // Heartbeats go out only while this client both hosts and holds a lobby.
    if (hostedLobby != null)
    {
      if(isHost)
      {
        DoLobbyHeartbeat();
      }
    }

    DoLobbyUpdatePoll();
  }

  private async void DoLobbyHeartbeat()
  {
    // Counts down by frame time. The timer is reset before the await, so frames that run while the
    // ping is pending do not send more pings.
    heartBeatDelay -= Time.deltaTime;
    if(heartBeatDelay <= 0)
    {
      heartBeatDelay = 20f;
      await LobbyService.Instance.SendHeartbeatPingAsync(hostedLobby.Id);
      Debug.Log("Heartbeat");
    }
  }

  private async void DoLobbyUpdatePoll()
  {
    if(joinedLobby == null)
    {
      return;
    }

    // The first refresh comes after 5 s and later ones every 15 s. The timer is reset before the
    // await, so overlapping frames do not start duplicate requests.
    lobbyUpdatePollDelay -= Time.deltaTime;
    if(lobbyUpdatePollDelay < 0)
    {
      lobbyUpdatePollDelay = 15f;
      // Replaces the cached lobby with a fresh snapshot from the service, which updates the player
      // list used by the UI getters.
      joinedLobby = await LobbyService.Instance.GetLobbyAsync(joinedLobby.Id);
      Debug.Log("Update");
    }
  }

  public int NumPlayersInLobby()
  {
    if(joinedLobby == null)
    {
      return 0;
    }
    else
    {
      return joinedLobby.Players.Count;
    }
  }

  public async void Initialize()
  {
    if (isInitialized)
    {
      return;
    }

    await UnityServices.InitializeAsync();
    // The handler is attached before sign-in starts, so the event is not missed. isInitialized
    // turns true only after sign-in succeeds, not when InitializeAsync finishes.
    AuthenticationService.Instance.SignedIn += () =>
    {
      localPlayerID = AuthenticationService.Instance.PlayerId;
      isInitialized = true;
    };
    await AuthenticationService.Instance.SignInAnonymouslyAsync();
  }

  public async void StartLobby(string gameName, bool isPrivate)
  {
    try
    {
      // The relay is created first, and this also starts hosting, so its join code can be stored
      // in the lobby. If relay creation fails, the code is an empty string, and joiners then skip
      // the relay step.
      string relayCode = await CreateRelay();

      CreateLobbyOptions options = new CreateLobbyOptions()
      {
        IsPrivate = isPrivate,
        Player = new Player
        {
          Data = new Dictionary<string, PlayerDataObject>
          {
            { PLAYER_NAME_KEY, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, PlayerName) }
          }
        },
        Data = new Dictionary<string, DataObject>
        {
          { KEY_RELAY_CODE, new DataObject(DataObject.VisibilityOptions.Member, relayCode)}
        }
      };
      // Lobby capacity comes from GameData.HumansInGame.
      Lobby lobby = await LobbyService.Instance.CreateLobbyAsync(gameName, GameData.HumansInGame, options);
      // Setting isHost enables heartbeats and makes JoinLobby and QuickJoinLobby return early.
      isHost = true;
      hostedLobby = lobby;
      joinedLobby = hostedLobby;
    }
    catch (LobbyServiceException e)
    {
      Debug.Log(e);
    }
  }

  public async Task<List<Lobby>> GetLobbyList()
  {
    try
    {
      // Lists only lobbies with at least one free slot, in ascending order of free slots, so the
      // fullest joinable lobbies come first.
      QueryLobbiesOptions options = new QueryLobbiesOptions
      {
        Filters = new List<QueryFilter>
        {
          new QueryFilter(QueryFilter.FieldOptions.AvailableSlots, "1", QueryFilter.OpOptions.GE)
        },
        Order = new List<QueryOrder>
        {
          new QueryOrder(true, QueryOrder.FieldOptions.AvailableSlots)
        }
      };
      QueryResponse lobbies = await Lobbies.Instance.QueryLobbiesAsync(options);
      return lobbies.Results;
    }
    catch (LobbyServiceException e)
    {
      Debug.Log(e);
      // On a service error, callers get an empty list instead of an exception.
      return new List<Lobby>();
    }
  }

  public List<Player> GetPlayerList()
  {
    if(joinedLobby == null)
    {
      return new List<Player>();
    }
    return joinedLobby.Players;
  }

  public async void JoinLobby(string lobbyID)
  {
    if(isHost)
    {
      return;
    }
    try
    {
      Lobby lobby = await Lobbies.Instance.JoinLobbyByIdAsync(lobbyID, new JoinLobbyByIdOptions
      {
        Player = new Player
        {
          Data = new Dictionary<string, PlayerDataObject>
          {
            { PLAYER_NAME_KEY, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, PlayerName) }
          }
        }
      });
      joinedLobby = lobby;
      // The relay is joined only when the host published a non-empty code.
      if(!string.IsNullOrEmpty(joinedLobby.Data[KEY_RELAY_CODE].Value))
      {
        JoinRelay(joinedLobby.Data[KEY_RELAY_CODE].Value);
      }
    }
    catch (LobbyServiceException e)
    {
      Debug.Log(e);
    }
  }

  public async void QuickJoinLobby()
  {
    if(isHost)
    {
      return;
    }
    try
    {
      joinedLobby = await Lobbies.Instance.QuickJoinLobbyAsync(new QuickJoinLobbyOptions
      {
        Player = new Player
        {
          Data = new Dictionary<string, PlayerDataObject>
          {
            { PLAYER_NAME_KEY, new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, PlayerName) }
          }
        }
      });
      if(!string.IsNullOrEmpty(joinedLobby.Data[KEY_RELAY_CODE].Value))
      {
        JoinRelay(joinedLobby.Data[KEY_RELAY_CODE].Value);
      }
    }
    catch (LobbyServiceException e)
    {
      Debug.Log(e);
    }
  }

  public async void LeaveLobby()
  {
    if(joinedLobby == null)
    {
      return;
    }
    // Host state is cleared before the await, so heartbeats stop at once. joinedLobby stays set
    // until removal completes, so polling may still run in the meantime.
    isHost = false;
    hostedLobby = null;
    await LobbyService.Instance.RemovePlayerAsync(joinedLobby.Id, localPlayerID);
    joinedLobby = null;
  }

  private async Task<string> CreateRelay()
  {
    try
    {
      // Requests an allocation with room for 7 connecting peers besides the host.
      Allocation allocation = await RelayService.Instance.CreateAllocationAsync(7);
      string joincode = await RelayService.Instance.GetJoinCodeAsync(allocation.AllocationId);
      relayJoinCode = joincode;
      // The "dtls" connection type makes the transport use an encrypted DTLS connection to the
      // relay server.
      var relayServerData = new Unity.Networking.Transport.Relay.RelayServerData(allocation, "dtls");
      NetworkManager.Singleton.GetComponent<Unity.Netcode.Transports.UTP.UnityTransport>().SetRelayServerData(relayServerData);
      NetworkManager.Singleton.StartHost();
      return joincode;
    }
    catch (RelayServiceException e)
    {
      Debug.Log(e);
      return "";
    }
  }

  private async void JoinRelay(string joinCode)
  {
    try
    {
      JoinAllocation joinAllocation = await RelayService.Instance.JoinAllocationAsync(joinCode);
      var relayServerData = new Unity.Networking.Transport.Relay.RelayServerData(joinAllocation, "dtls");
      NetworkManager.Singleton.GetComponent<Unity.Netcode.Transports.UTP.UnityTransport>().SetRelayServerData(relayServerData);
      // Starts the client only after the transport has been given the relay data.
      NetworkManager.Singleton.StartClient();
    }
    catch (RelayServiceException e)
    {
      Debug.Log(e);
    }
  }
}
