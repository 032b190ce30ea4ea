/*
 * Drives the main menu: it shows one panel at a time and edits the GameData settings used by the
 * game scene. Buttons step through tile and sprite choices, keysets, summoner, human and arena
 * counts within fixed bounds. Online actions pass the player name and lobby choices to NetManager.
 * Update polls the lobby size and rebuilds both player lists whenever it changes.
 */
using System.Collections.Generic;
using TMPro;
using Unity.Services.Lobbies.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    [SerializeField] private Image TileImage;
    [SerializeField] private Image SummonerImage;
    [SerializeField] private TextMeshProUGUI summonerCount;
    [SerializeField] private TextMeshProUGUI arenaSize;
    [SerializeField] private TextMeshProUGUI hostedSummonerCount;
    [SerializeField] private TextMeshProUGUI hostedHumanCount;
    [SerializeField] private Sprite QuestionMark;

    [SerializeField] private TMP_InputField gameNameText;
    [SerializeField] private TMP_InputField playerNameText;
    [SerializeField] private TMP_InputField keysetText;

    [SerializeField] private Image playerNameBackground;

    //Panels
    [SerializeField] private GameObject MenuPanel;
    [SerializeField] private GameObject OnlinePanel;
    [SerializeField] private GameObject HostPanel;
    [SerializeField] private GameObject JoinPanel;

    [SerializeField] private GameObject StartButton;

    [SerializeField] private GameObject PlayerItemPrefab;
    [SerializeField] private GameObject HostPlayerItemList;
    [SerializeField] private GameObject JoinPlayerItemList;

    [SerializeField] private GameObject LobbyItemPrefab;
    [SerializeField] private GameObject LobbyItemList;

    [SerializeField] private GameObject LobbyJoinPanel;
    [SerializeField] private GameObject PlayerJoinPanel;


    [SerializeField] private List<Sprite> TileSprites;
    [SerializeField] private List<Sprite> PlayerSprites;
    [SerializeField] private List<GameObject> TilePrefabs;


    /// <summary>
    /// -1 means no choice, shown as the question mark, letting the game pick at random.
    /// </summary>
    private int selectedTile = -1;
    private int selectedSprite = -1;
    private bool isPrivate = false;
    
    private string gameName = "";

    void Start()
    {

        if(MenuPanel != null)
        {
            MenuPanel.SetActive(true);
        }

        if(OnlinePanel != null)
        {
            OnlinePanel.SetActive(false);
        }

        if(HostPanel != null)
        {
            HostPanel.SetActive(false);
        }

        if(JoinPanel != null)
        {
            JoinPanel.SetActive(false);
        }


        // Default names are zero-padded, such as Player007 and Game00042.
        playerNameText.text = $"Player{Random.Range(0, 1000):000}";
        gameName = gameNameText.text = $"Game{Random.Range(0, 100000):00000}";
    }

    private int lastNumPlayers = 0;
    private void Update()
    {
        // NetManager may not exist yet, and lobby polling is skipped until it does.
        if (NetManager.Instance == null)
            return;

        // Redraws only on a change in player count; a swap of players that keeps the count does
        // not trigger a redraw.
        if(NetManager.Instance.NumPlayersInLobby() != lastNumPlayers)
        {
            lastNumPlayers = NetManager.Instance.NumPlayersInLobby();
            UpdatePlayerList(HostPlayerItemList);
            UpdatePlayerList(JoinPlayerItemList);
        }
    }

    public void NextTile()
    {
        // Cycles -1, 0, ..., last, then back to -1, so the random choice is part of the loop.
        selectedTile++;
        if (selectedTile >= TileSprites.Count)
        {
            selectedTile = -1;
        }

        if (selectedTile != -1)
        {
            TileImage.sprite = TileSprites[selectedTile];
            // TileSprites and TilePrefabs are used in parallel, so TilePrefabs needs at least as
            // many entries as TileSprites.
            GameData.SelectedTile = TilePrefabs[selectedTile];
        }
        else
        {
            TileImage.sprite = QuestionMark;
            GameData.SelectedTile = null;
        }
    }

    public void NextSprite()
    {
        selectedSprite++;
        if (selectedSprite >= PlayerSprites.Count)
        {
            selectedSprite = -1;
        }

        if (selectedSprite != -1)
        {
            SummonerImage.sprite = PlayerSprites[selectedSprite];
            GameData.SelectedSprite = selectedSprite;
        }
        else
        {
            SummonerImage.sprite = QuestionMark;
            GameData.SelectedSprite = -1;
        }
    }

    public void NextKeyset()
    {
        GameData.KeysetSelected++;
        // Alternates 0 and 1; the button text shows the matching key layout.
        GameData.KeysetSelected %= 2;

        keysetText.text = GameData.KeysetSelected == 0 ? "W\nASD" : "ZQSD";
    }

    public void IncreaseSummoners()
    {
        // Summoners stay between 2 and 8.
        if (GameData.SummonersInGame == 8)
            return;

        GameData.SummonersInGame += 1;
        if(summonerCount != null)
            summonerCount.text = GameData.SummonersInGame.ToString();

        if(hostedSummonerCount != null)
            hostedSummonerCount.text = GameData.SummonersInGame.ToString();
    }

    public void DecreaseSummoners()
    {
        if (GameData.SummonersInGame == 2)
            return;

        GameData.SummonersInGame -= 1;

        // Humans are clamped so they never exceed summoners; 5 humans with summoners lowered to 4
        // become 4.
        if(GameData.HumansInGame > GameData.SummonersInGame)
        {
            GameData.HumansInGame = GameData.SummonersInGame;
        }

        if (summonerCount != null)
            summonerCount.text = GameData.SummonersInGame.ToString();

        if(hostedSummonerCount != null)
            hostedSummonerCount.text = GameData.SummonersInGame.ToString();

        if(hostedHumanCount != null)
            hostedHumanCount.text = GameData.HumansInGame.ToString();
    }

    public void IncreaseArena()
    {
        // Arena size steps by 2 between 30 and 70; the equality checks stop there only if the size
        // starts even within that range, as the default 50 does.
        if (GameData.ArenaSize == 70)
            return;

        GameData.ArenaSize += 2;
        arenaSize.text = $"{GameData.ArenaSize}";
    }

    public void DecreaseArena()
    {
        if (GameData.ArenaSize == 30)
            return;

        GameData.ArenaSize -= 2;
        arenaSize.text = $"{GameData.ArenaSize}";
    }

    public void IncreaseHumans()
    {
        // Humans range from 2 up to the current summoner count.
        if (GameData.HumansInGame == GameData.SummonersInGame)
            return;

        GameData.HumansInGame += 1;

        if (hostedHumanCount != null)
            hostedHumanCount.text = GameData.HumansInGame.ToString();
    }

    public void DecreaseHumans()
    {
        if (GameData.HumansInGame == 2)
            return;

        GameData.HumansInGame -= 1;

        if (hostedHumanCount != null)
            hostedHumanCount.text = GameData.HumansInGame.ToString();
    }

    public void StartSinglePlayer()
    {
        GameData.endlessMode = false;
        NetManager.Instance.isOnline = false;
        SceneManager.LoadScene("GameScene");
    }

    public void StartEndless()
    {
        GameData.endlessMode = true;
        NetManager.Instance.isOnline = false;
        SceneManager.LoadScene("GameScene");
    }

    public void GoOnline()
    {
        // Initialization runs before the panel switch and the online flag is set.
        NetManager.Instance.Initialize();
        MenuPanel.SetActive(false);
        OnlinePanel.SetActive(true);
        NetManager.Instance.isOnline = true;
    }

    public void JoinGame()
    {
        // An empty name highlights the field in red and stops; this check runs before NetManager
        // receives the name.
        if(string.IsNullOrEmpty(playerNameText.text))
        {
            playerNameBackground.color = Color.red;
            return;
        }

        NetManager.Instance.PlayerName = playerNameText.text;
        OnlinePanel.SetActive(false);
        JoinPanel.SetActive(true);

        UpdateLobbyList();
    }

    public void PrivateToggled(bool b)
    {
        isPrivate = b;
    }

    /// <summary>
    /// The parameter is ignored and the field text is read instead.
    /// </summary>
    public void NameChanged(string name)
    {
        gameName = gameNameText.text;
    }
    public void HostGame()
    {
        if (string.IsNullOrEmpty(playerNameText.text))
        {
            playerNameBackground.color = Color.red;
            return;
        }

        // Only this path trims the name, so a name of spaces alone is rejected here but accepted
        // by JoinGame, StartHost and QuickJoin.
        NetManager.Instance.PlayerName = playerNameText.text.Trim();

        if (string.IsNullOrEmpty(NetManager.Instance.PlayerName))
        {
            playerNameBackground.color = Color.red;
            return;
        }

        

        OnlinePanel.SetActive(false);
        HostPanel.SetActive(true);
    }

    public void StartHost()
    {
        if (string.IsNullOrEmpty(playerNameText.text))
        {
            playerNameBackground.color = Color.red;
            return;
        }
        NetManager.Instance.PlayerName = playerNameText.text;
       
        // The current field text is read again here, so edits that did not fire NameChanged are
        // still used.
        gameName = gameNameText.text;
        

        NetManager.Instance.StartLobby(gameName, isPrivate);

        // The host list is drawn right away rather than waiting for Update to see a change in
        // player count.
        UpdatePlayerList(HostPlayerItemList);

        StartButton.SetActive(true);
    }

    public void StartGame()
    {
        // Only the endless flag is reset; isOnline keeps the value set by GoOnline.
        GameData.endlessMode = false;
        SceneManager.LoadScene("GameScene");
    }

    public void QuickJoin()
    {
        if (string.IsNullOrEmpty(playerNameText.text))
        {
            playerNameBackground.color = Color.red;
            return;
        }

        NetManager.Instance.PlayerName = playerNameText.text;

        NetManager.Instance.QuickJoinLobby();

    }

    public void UpdatePlayerList(GameObject list)
    {
        if (PlayerItemPrefab == null || list == null)
            return;

        Debug.Log($"Updating: {list.name}");
        List<Player> players = NetManager.Instance.GetPlayerList();

        // Old rows are destroyed before new ones are added; Destroy takes effect at the end of the
        // frame.
        foreach (Transform child in list.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Player player in players)
        {
            GameObject playerItem = Instantiate(PlayerItemPrefab);
            // Each player's display name is read from the PlayerName entry in the lobby player
            // data.
            playerItem.GetComponent<PlayerItem>().SetName(player.Data["PlayerName"].Value);
            playerItem.transform.parent = list.transform;
        }
    }

    /// <summary>
    /// async void so a button can call it; the list is cleared only after the lobby query returns.
    /// </summary>
    public async void UpdateLobbyList()
    {
        if (LobbyItemPrefab == null || LobbyItemList == null)
            return;

        List<Lobby> lobbies = await NetManager.Instance.GetLobbyList();

        foreach (Transform child in LobbyItemList.transform)
        {
            Destroy(child.gameObject);
        }

        foreach (Lobby lobby in lobbies)
        {
            GameObject lobbyItem = Instantiate(LobbyItemPrefab);

            LobbyItem item = lobbyItem.GetComponent<LobbyItem>();
            item.SetName(lobby.Name);
            item.SetMaxPlayers(lobby.MaxPlayers);
            item.SetSlotsAvailable(lobby.AvailableSlots);

            lobbyItem.transform.parent = LobbyItemList.transform;

            Button btn = lobbyItem.GetComponent<Button>();
            // Each handler captures its own lobby, since the foreach variable is fresh on each
            // pass.
            btn.onClick.AddListener(() =>
            {
                Debug.Log("Joining Lobby");
                JoinLobby(lobby.Id);
                LobbyJoinPanel.SetActive(false);
                PlayerJoinPanel.SetActive(true);

                // The list is drawn right after the join call, and Update redraws it when the
                // player count changes.
                UpdatePlayerList(JoinPlayerItemList);
            });
        }
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Leaves any lobby and returns every panel to its starting state, with the lobby browser shown
    /// again for the next join.
    /// </summary>
    public void Cancel()
    {
        NetManager.Instance.LeaveLobby();

        LobbyJoinPanel.SetActive(true);
        PlayerJoinPanel.SetActive(false);
        JoinPanel.SetActive(false);
        HostPanel.SetActive(false);
        OnlinePanel.SetActive(false);
        StartButton.SetActive(false);
        MenuPanel.SetActive(true);
    }

    public void JoinLobby(string lobbyID)
    {
        NetManager.Instance.JoinLobby(lobbyID);
    }
}
