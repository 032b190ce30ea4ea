/*
 * UI row showing one lobby's name and player counts, and holding its id.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LobbyItem : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI lobbyName;
    [SerializeField] TextMeshProUGUI MaxPlayers;
    [SerializeField] TextMeshProUGUI SlotsAvailable;

    [field: SerializeField]public string LobbyID { get; private set; }

    /// <summary>
    /// The setters skip silently when their text field is unassigned.
    /// </summary>
    public void SetName(string name)
    {
        if (lobbyName == null)
            return;
        lobbyName.text = name;
    }
    public void SetMaxPlayers(int maxPlayers)
    {
        if (MaxPlayers == null)
            return;
        // For example, 4 shows "Max Players: 4".
        MaxPlayers.text = string.Format("Max Players: {0}",maxPlayers);
    }
    public void SetSlotsAvailable(int slotsAvailable)
    {
        if (SlotsAvailable == null)
            return;
        SlotsAvailable.text = string.Format("Slots Available: {0}",slotsAvailable);
    }
    public void SetLobbyID(string id)
    {
        LobbyID = id;
    }




}
