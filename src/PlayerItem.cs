using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerItem : MonoBehaviour
{
  [SerializeField]
  TextMeshProUGUI playerNameText;

  // Start is called before the first frame update
  void Start()
  {
    // This replaces any serialized reference with the first text found here or in children.
    // SetName is ignored while none is found.
    playerNameText = GetComponentInChildren<TextMeshProUGUI>();
  }

  public void SetName(string name)
  {
    if (playerNameText != null)
    {
      playerNameText.text = name;
    }
  }
}
