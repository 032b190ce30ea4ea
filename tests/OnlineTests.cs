using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Unity.Netcode;
using Unity.Services.Authentication;
using Unity.Services.Lobbies;
using Unity.Services.Lobbies.Models;
using Unity.Services.Relay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    static LobbyService Lobbies => LobbyService.Instance;

    // The other copy of the game: a second player, signed in, acting on the lobby service.
    static string SignInOther()
    {
        AuthenticationService.Instance.SignInAnonymouslyAsync();
        return AuthenticationService.Instance.PlayerId;
    }

    static Player Named(string name)
    {
        return new Player { Data = new Dictionary<string, PlayerDataObject> { { "PlayerName", new PlayerDataObject(PlayerDataObject.VisibilityOptions.Member, name) } } };
    }

    static Lobby OtherHosts(string name, int maxPlayers, string relayCode = "A1B2C3")
    {
        SignInOther();
        return Lobbies.CreateLobbyAsync(name, maxPlayers, new CreateLobbyOptions
        {
            Player = Named("Host"),
            Data = new Dictionary<string, DataObject> { { "StartGame", new DataObject(DataObject.VisibilityOptions.Member, relayCode) } }
        }).Result;
    }

    static void Online(string playerName)
    {
        Play.Do("GoOnline", "type PlayerName " + playerName);
    }

    static Lobby Hosted()
    {
        return Lobbies.GetLobbyAsync(Play.Get<Lobby>(NetManager.Instance, "hostedLobby").Id).Result;
    }

    [Fact]
    public void GoOnlineSignsInAnonymously()
    {
        Play.Start();
        Play.Do("GoOnline");
        Assert.True(NetManager.Instance.isInitialized);
        Assert.True(NetManager.Instance.isOnline);
        Assert.Equal(AuthenticationService.Instance.PlayerId, NetManager.Instance.localPlayerID);
        Assert.Contains("Panels: OnlinePanel", Host.Screen());
    }

    [Fact]
    public void HostingOrJoiningNeedsAName()
    {
        Play.Start();
        Online("");
        Play.Do("HostGame");
        Assert.Equal(Color.red, GameObject.Find("PlayerName").GetComponent<Image>().color);
        Play.Do("JoinGame");
        Assert.Contains("Panels: OnlinePanel", Host.Screen());
    }

    [Fact]
    public void StartHostMakesTheRelayAndTheLobby()
    {
        Play.Start();
        Online("Alice");
        Play.Do("HostGame", "type GameName Alice Arena", "StartHost");
        Lobby lobby = Hosted();
        Assert.Equal("Alice Arena", lobby.Name);
        Assert.Equal(8, lobby.MaxPlayers);
        Assert.Equal("Alice", lobby.Players.Single().Data["PlayerName"].Value);
        Assert.Equal(NetManager.Instance.relayJoinCode, lobby.Data["StartGame"].Value);
        Assert.True(NetworkManager.Singleton.IsHost);
        Assert.Contains("Player: Alice", Host.Screen());
        Assert.True(GameObject.Find("StartGame").activeInHierarchy);
        Assert.Single(Lobbies.QueryLobbiesAsync(new QueryLobbiesOptions { Filters = new List<QueryFilter>(), Order = new List<QueryOrder>() }).Result.Results);
    }

    [Fact]
    public void APrivateLobbyIsNotListed()
    {
        Play.Start();
        Online("Alice");
        Play.Do("HostGame", "PrivateToggled true", "StartHost");
        Assert.True(Hosted().IsPrivate);
        Assert.Empty(NetManager.Instance.GetLobbyList().Result);
    }

    [Fact]
    public void TheHeartbeatKeepsTheLobbyFresh()
    {
        Play.Start();
        Online("Alice");
        Play.Do("HostGame", "StartHost");
        System.DateTime created = Hosted().LastUpdated;
        Play.Do("wait 590");
        Assert.Equal(created, Hosted().LastUpdated);
        Play.Do("wait 20");
        Assert.True(Hosted().LastUpdated > created);
    }

    [Fact]
    public void JoinGameListsTheLobbiesAndJoinsTheOneClicked()
    {
        Play.Start();
        Lobby lobby = OtherHosts("Far Arena", 4);
        Online("Bob");
        Play.Do("JoinGame");
        string screen = Host.Screen();
        Assert.Contains("LobbyName: Far Arena", screen);
        Assert.Contains("MaxPlayers: Max Players: 4", screen);
        Assert.Contains("SlotsAvailable: Slots Available: 3", screen);
        Play.Do("lobby 1");
        Assert.Equal(2, Lobbies.GetLobbyAsync(lobby.Id).Result.Players.Count);
        Assert.True(NetworkManager.Singleton.IsClient);
        screen = Host.Screen();
        Assert.Contains("Panels: JoinPanel, PlayerJoinPanel", screen);
        Assert.Contains("Player: Host\nPlayer: Bob", screen);
    }

    [Fact]
    public void TheHostSeesNewcomersAndLeaversAfterItsPoll()
    {
        Play.Start();
        Online("Alice");
        Play.Do("HostGame", "StartHost");
        string lobbyId = Hosted().Id;
        string bob = SignInOther();
        Lobbies.JoinLobbyByIdAsync(lobbyId, new JoinLobbyByIdOptions { Player = Named("Bob") });
        Play.Do("wait 140");
        Assert.DoesNotContain("Player: Bob", Host.Screen());
        Play.Do("wait 12");
        Assert.Contains("Player: Alice\nPlayer: Bob", Host.Screen());
        Lobbies.RemovePlayerAsync(lobbyId, bob);
        Play.Do("wait 460");
        Assert.DoesNotContain("Player: Bob", Host.Screen());
        Assert.Contains("Player: Alice", Host.Screen());
    }

    [Fact]
    public void QuickJoinJoinsTheFirstLobbyWithRoom()
    {
        Play.Start();
        OtherHosts("Full", 1);
        Lobby open = OtherHosts("Open", 3);
        Online("Bob");
        Play.Do("QuickJoin");
        Assert.Equal(2, NetManager.Instance.NumPlayersInLobby());
        Assert.True(NetworkManager.Singleton.IsClient);
        Assert.Equal("Bob", Lobbies.GetLobbyAsync(open.Id).Result.Players[1].Data["PlayerName"].Value);
    }

    [Fact]
    public void CancelLeavesTheLobbyAndGoesBackToTheMenu()
    {
        Play.Start();
        Lobby lobby = OtherHosts("Far Arena", 4);
        Online("Bob");
        Play.Do("JoinGame", "lobby 1", "Cancel");
        Assert.Equal("Host", Lobbies.GetLobbyAsync(lobby.Id).Result.Players.Single().Data["PlayerName"].Value);
        Assert.Equal(0, NetManager.Instance.NumPlayersInLobby());
        Assert.Contains("Panels: MenuPanel\n", Host.Screen());
    }

    [Fact]
    public void StartGameStartsTheHostsMatch()
    {
        Play.Start();
        Online("Alice");
        Play.Do("HostGame", "StartHost", "StartGame");
        Assert.Equal("GameScene", SceneManager.activeSceneName);
        Assert.True(NetManager.Instance.isOnline);
        Assert.False(GameData.endlessMode);
        Assert.NotNull(Play.Player);
    }

    [Fact]
    public async Task AFullOrVanishedLobbyIsNotJoined()
    {
        Play.Start();
        Lobby full = OtherHosts("Full", 2);
        Online("Bob");
        Play.Do("JoinGame");
        await Lobbies.JoinLobbyByIdAsync(full.Id, new JoinLobbyByIdOptions { Player = Named("Carol") });
        Play.Do("lobby 1", "Cancel");
        Assert.Equal(2, Lobbies.GetLobbyAsync(full.Id).Result.Players.Count);
        Lobby gone = OtherHosts("Gone", 2);
        Play.Do("GoOnline", "JoinGame");
        await Lobbies.RemovePlayerAsync(gone.Id, gone.Players[0].Id);
        Play.Do("lobby 1");
        Assert.Equal(0, NetManager.Instance.NumPlayersInLobby());
        await Assert.ThrowsAsync<LobbyServiceException>(() => Lobbies.GetLobbyAsync(gone.Id));
    }

    [Fact]
    public void QuickJoinWithNoRoomChangesNothing()
    {
        Play.Start();
        OtherHosts("Full", 1);
        Online("Bob");
        Play.Do("QuickJoin");
        Assert.Equal(0, NetManager.Instance.NumPlayersInLobby());
        Assert.Contains("Panels: OnlinePanel", Host.Screen());
    }

    [Fact]
    public async Task ABadRelayCodeJoinsTheLobbyButNotTheRelay()
    {
        Play.Start();
        OtherHosts("Broken", 4, "not a code");
        Online("Bob");
        Play.Do("JoinGame", "lobby 1");
        Assert.Equal(2, NetManager.Instance.NumPlayersInLobby());
        Assert.False(NetworkManager.Singleton.IsClient);
        await Assert.ThrowsAsync<RelayServiceException>(() => RelayService.Instance.JoinAllocationAsync("ABC"));
    }
}
