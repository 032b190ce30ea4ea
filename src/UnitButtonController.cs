/*
 * Ability button UI that shows one ability's cost and icon, plus a cooldown overlay that shrinks
 * as the cooldown runs out. SetData loads the ability from AbilityManager, AbilityUsed restarts
 * the cooldown, and Update animates the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UnitButtonController : MonoBehaviour
{
    [SerializeField] private int abilityIndex = 0;

    //UI elements
    [SerializeField] private float cooldownElapsed = 0;
    public float AbilityCooldown = 0;
    [SerializeField] private Image cooldown;
    [SerializeField] private TextMeshProUGUI costText;
    [SerializeField] private Image buttonImage;
    [SerializeField] private TextMeshProUGUI unitButtonText;

    float defaultHeight = 64f;
    // Start is called before the first frame update
    void Start() { if (costText == null) { costText = gameObject.GetComponentInChildren<TextMeshProUGUI>(); } }

    // Update is called once per frame
    void Update()
    {
        // Clamped to AbilityCooldown so the equality check below can hide the overlay once the
        // ability is ready.
        cooldownElapsed += Time.deltaTime;
        if (cooldownElapsed > AbilityCooldown)
        {
            cooldownElapsed = AbilityCooldown;
        }

        if(cooldownElapsed == AbilityCooldown)
        {
            cooldown.enabled = false;
        }
        else
        {
            cooldown.enabled = true;
        }

        // Overlay height falls linearly from 64 at use: cooldown 4 with 1 second elapsed gives (1
        // - 0.25) * 64 = 48.
        cooldown.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (1 - (cooldownElapsed/AbilityCooldown)) * defaultHeight);
    }

    /// <summary>
    /// Index 10 shows 0, matching the tenth key.
    /// </summary>
    public void SetUnitButtonKey(int index) { unitButtonText.text = (index == 10) ? "0" : index.ToString(); }
    public void SetData(int AbilityIndex)
    {
        abilityIndex = AbilityIndex; 
        if(costText != null) { costText.text = AbilityManager.Instance.Abilities[abilityIndex].Cost.ToString(); }
        // Starts at full cooldown so a newly set button shows as ready.
        cooldownElapsed = AbilityManager.Instance.Abilities[abilityIndex].Cooldown;
        AbilityCooldown = AbilityManager.Instance.Abilities[abilityIndex].Cooldown;
        buttonImage.sprite = AbilityManager.Instance.Abilities[abilityIndex].Image;
    }

    public void AbilityUsed()
    {
        cooldownElapsed = 0;
    }
}
