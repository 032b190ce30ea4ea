/*
 * Singleton panel that shows three upgrade options. SetButtons fills each slot's image and cost
 * text from the ability indices it is given, using AbilityManager, and then shows the panel. Hide
 * closes it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeManager : MonoBehaviour
{
  private static UpgradeManager instance;
  public static UpgradeManager Instance => instance;

  [SerializeField]
  List<Image> UpgradeButtonImages = new List<Image>();

  [SerializeField]
  List<TextMeshProUGUI> UpgradeUseCosts = new List<TextMeshProUGUI>();

  // Start is called before the first frame update
  void Start()
  {
    // Instance is set in Start, so this object must be active when the scene starts. It then hides
    // itself until an offer is shown.
    instance = this;
    gameObject.SetActive(false);
  }

  public void SetButtons(int[] options)
  {
    // Option arrays of any length other than 3 are ignored. Both serialized lists need at least
    // three entries.
    if (options.Length != 3)
    {
      return;
    }
    for (int i = 0; i < 3; i++)
    {
      UpgradeButtonImages[i].sprite = AbilityManager.Instance.Abilities[options[i]].Image;
      UpgradeUseCosts[i].text = AbilityManager.Instance.Abilities[options[i]].Cost.ToString();
    }
    gameObject.SetActive(true);
  }

  public void Hide()
  {
    gameObject.SetActive(false);
  }
}
