/*
 * A sorcerer controlled by a local player or by another source that CharacterController.Create
 * picks from playerType. Each frame Update ticks ability cooldowns, collects nearby upgrade
 * pickups, moves from the controller's direction flags, casts abilities that pass CanUseAbility,
 * regenerates mana and health and resizes the HUD bars, resolves upgrade offers, and clamps the
 * sorcerer to the arena. Each pickup is banked. When no offer is open and slots remain,
 * GenerateUpgrades offers three distinct abilities, and the chosen one fills the next ability
 * slot. Casting spends mana and spawns the ability's prefab as a Unit owned by this sorcerer.
 * Local players mirror this state in ButtonManager and UpgradeManager.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Sorcerer : MonoBehaviour
{
  public PlayerType playerType;

  ///Stats///
  [field: SerializeField]
  public float CurrentMana { get; private set; } = 10f;
  [SerializeField]
  public float MaxMana = 10f;
  [SerializeField]
  float ManaPerSec = 1f;
  [SerializeField]
  int ManaPerUpgrade = 10;
  [SerializeField]
  float ManaRegenPerUpgrade = 0.5f;
  [field: SerializeField]
  public float MaxHealth { get; private set; } = 10f;
  [SerializeField]
  float HealthPerSec = 2f;
  [SerializeField]
  float moveSpeed = 1.5f;
  public float UnitsPerSecond = 5f;
  public float approachDistance = 2f;

  public delegate void SorcererDied(Sorcerer s);
  public event SorcererDied OnSorcererDied;

  [field: SerializeField]
  public float CurrentHealth { get; private set; }
  [SerializeField]
  TextMeshProUGUI ManaText;
  [SerializeField]
  Image HealthBar;
  float HealthBarHeight;
  [SerializeField]
  Image ManaBar;
  float ManaBarHeight;
  [SerializeField]
  GameObject itemDrop;
  public int bankedUpgrades = 0;

  CharacterController characterController;
  [SerializeField]
  SpriteAnimationController animationController;

  [HideInInspector]
  public Material sorcererMaterial;
  [HideInInspector]
  public int sorcererColorIndex;


  /// <summary>
  /// Ten ability slots. Timers start at 20 s, so any ability with a cooldown of 20 s or less is
  /// ready at once. An index of -1 marks an empty slot, which CanUseAbility rejects.
  /// </summary>
  float[] timeSinceUsed = new float[] { 20f, 20f, 20f, 20f, 20f, 20f, 20f, 20f, 20f, 20f };
  public int[] abilityIndices = new int[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
  int abilityCount;

  public List<Unit> summonedUnits;



  public int[] upgradesAvailable;

  public void Start()
  {
    // The controller supplies the movement, ability-trigger and upgrade-selection input that
    // Update reads each frame.
    characterController = CharacterController.Create(playerType, this);
    
    if(animationController == null)
    {
      animationController = GetComponent<SpriteAnimationController>();
    }
    
    // Only local players look up HUD objects by scene name. Other sorcerers keep null references,
    // and Update then skips their UI updates.
    if (ManaText == null && playerType == PlayerType.Local)
    {
      GameObject textObj = GameObject.Find("ManaText");
      if (textObj != null)
      {
        ManaText = textObj.GetComponent<TextMeshProUGUI>();
      }
    }
    if (HealthBar == null && playerType == PlayerType.Local)
    {
      GameObject barObj = GameObject.Find("HealthBar");
      if (barObj != null)
      {
        HealthBar = barObj.GetComponent<Image>();
        // Records the full bar height, which Update scales by the current fraction.
        HealthBarHeight = HealthBar.rectTransform.rect.height;
      }
    }
    else if (HealthBar != null)
    {
      HealthBarHeight = HealthBar.rectTransform.rect.height;
    }
    if (ManaBar == null && playerType == PlayerType.Local)
    {
      GameObject barObj = GameObject.Find("ManaBar");
      if (barObj != null)
      {
        ManaBar = barObj.GetComponent<Image>();
        ManaBarHeight = ManaBar.rectTransform.rect.height;
      }
    }
    else if (ManaBar != null)
    {
      ManaBarHeight = ManaBar.rectTransform.rect.height;
    }
    //Give each sorcerer its own highlight color
    SpriteRenderer r = GetComponent<SpriteRenderer>();
    // Copies the material so that setting the highlight color affects only this sorcerer's
    // renderer.
    sorcererMaterial = new Material(r.material);
    sorcererColorIndex = GameData.NextColor();
    sorcererMaterial.SetColor("_HighlightColor", GameData.colors[sorcererColorIndex]);
    r.material = sorcererMaterial;
    if (playerType == PlayerType.Local)
    {
      // These buttons match the two starting abilities placed in slots 0 and 1 below.
      ButtonManager.Instance.AddButton(0);
      ButtonManager.Instance.AddButton(2);
    }
    CurrentHealth = MaxHealth;
    CurrentMana = MaxMana;
    // Opens an upgrade offer at spawn. This relies on characterController already existing.
    GenerateUpgrades();
    abilityIndices[0] = 0;
    abilityIndices[1] = 2;
    abilityCount = 2;
    UnitManager.livingSorcerers.Add(this);
  }

  private void Update()
  {
    //Advance ability cooldown timers
    for (int i = 0; i < timeSinceUsed.Length; i++)
    {
      timeSinceUsed[i] += Time.deltaTime;
    }

    // Pickup radius: a squared distance under 0.3 is a distance of about 0.55 units.
    GameObject[] upgrades = GameObject.FindGameObjectsWithTag("Upgrade");
    foreach (GameObject u in upgrades)
    {
      if ((u.transform.position - transform.position).sqrMagnitude < .3f)
      {
        Destroy(u);
        GiveUpgrade();
      }
    }

    // Up takes priority over down and right over left when both are held.
    Vector3 moveDir = Vector2.zero;

    if (characterController != null)
    {
      characterController.Update();
      if (characterController.IsMovingUp)
      {
        moveDir.y = 1;
      }
      else if (characterController.IsMovingDown)
      {
        moveDir.y = -1;
      }

      if (characterController.IsMovingRight)
      {
        moveDir.x = 1;
      }
      else if (characterController.IsMovingLeft)
      {
        moveDir.x = -1;
      }
    }

    // Slots are checked in order, and mana is spent before each cast. Several abilities can fire
    // in one frame, and each is checked against the mana left after the earlier ones.
    for (int i = 0; i < characterController.ActivateAbility.Length; i++)
    {
      if (characterController.ActivateAbility[i] && CanUseAbility(i))
      {
        CurrentMana -= AbilityManager.Instance.Abilities[abilityIndices[i]].Cost;
        ActivateAbility(i);
      }
    }
    // Normalizing keeps diagonal movement from being faster. (1,1) becomes about (0.707, 0.707),
    // and with moveSpeed 1.5 at 0.02 s per frame the step is 0.03 units.
    moveDir.Normalize();
    moveDir *= Time.deltaTime * moveSpeed;
    // Horizontal movement decides the facing first. When standing still, the Down animation plays.
    if (moveDir.x < 0)
    {
      animationController.SetAnimation("Left");
    }
    else if (moveDir.x > 0)
    {
      animationController.SetAnimation("Right");
    }
    else if (moveDir.y > 0)
    {
      animationController.SetAnimation("Up");
    }
    else
    {
      animationController.SetAnimation("Down");
    }
    transform.position += moveDir;

    // Regeneration is computed in locals and capped. With MaxMana 10, mana 9.99 plus 1 × 0.02
    // gives 10.01, which is clamped to 10.
    float m = CurrentMana + ManaPerSec * Time.deltaTime;
    if (m > MaxMana)
    {//Clamps mana
      m = MaxMana;
    }
    if (ManaText != null)
    {
      ManaText.text = $"{(int)m}";
    }

    if (ManaBar != null)
    {
      // The bar height is proportional to mana: 5 of 10 mana on a 200-unit bar gives 100.
      ManaBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (m / MaxMana) * ManaBarHeight);
    }

    float h = CurrentHealth + HealthPerSec * Time.deltaTime;
    if (h > MaxHealth)
    {
      h = MaxHealth;
    }

    if (HealthBar != null)
    {
      HealthBar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (h / MaxHealth) * HealthBarHeight);
    }

    CurrentMana = m;
    CurrentHealth = h;

    // Applies the player's choice from the open offer and then closes the offer.
    if (characterController.UpgradesAvailable && characterController.UpgradeSelected != -1)
    {
      AddAbility(upgradesAvailable[characterController.UpgradeSelected]);
      characterController.UpgradesAvailable = false;
    }
    // A banked upgrade becomes a new offer only when no offer is pending and the last ability slot
    // is still empty. UpgradeSelected is reset so the previous choice is not applied to the new
    // offer.
    if (bankedUpgrades > 0 && !characterController.UpgradesAvailable && abilityIndices[abilityIndices.Length - 1] < 0)
    {
      bankedUpgrades--;
      GenerateUpgrades();
      characterController.UpgradeSelected = -1;
    }

    //Now we want to clamp the player to stay inside the arena
    if (transform.position.x < -FloorGenerator.Instance.ArenaSize / 2)
    {
      // Keeps the sorcerer within the square of side ArenaSize centered at the origin; ArenaSize
      // 20 gives ±10 on each axis. Each clamp also sets z to 0.
      transform.position = new Vector3(-FloorGenerator.Instance.ArenaSize / 2, transform.position.y, 0);
    }
    if (transform.position.y < -FloorGenerator.Instance.ArenaSize / 2)
    {
      transform.position = new Vector3(transform.position.x, -FloorGenerator.Instance.ArenaSize / 2, 0);
    }
    if (transform.position.x > FloorGenerator.Instance.ArenaSize / 2)
    {
      transform.position = new Vector3(FloorGenerator.Instance.ArenaSize / 2, transform.position.y, 0);
    }
    if (transform.position.y > FloorGenerator.Instance.ArenaSize / 2)
    {
      transform.position = new Vector3(transform.position.x, FloorGenerator.Instance.ArenaSize / 2, 0);
    }
  }

  /// <summary>
  /// Each pickup permanently adds ManaPerUpgrade to max mana and ManaRegenPerUpgrade to
  /// regeneration. The ability choice is banked and offered later by Update.
  /// </summary>
  public void GiveUpgrade()
  {
    bankedUpgrades++;
    MaxMana += ManaPerUpgrade;
    ManaPerSec += ManaRegenPerUpgrade;
    if (playerType == PlayerType.Local)
    {
      GameData.UpgradesCollected++;
    }
  }
  private void GenerateUpgrades()
  {
    // Draws three ability indices and rerolls duplicates until all differ. This needs at least
    // three abilities in AbilityManager, or the reroll loop cannot finish.
    upgradesAvailable = new int[3];
    for (int i = 0; i < 3; i++)
    {
      bool check = false;
      while (check == false)
      {
        upgradesAvailable[i] = Random.Range(0, AbilityManager.Instance.Abilities.Count);
        check = true;
        for (int j = 0; j < i; j++)
        {
          if (upgradesAvailable[i] == upgradesAvailable[j])
          {
            check = false;
          }
        }
      }
    }
    characterController.UpgradesAvailable = true;
    if (playerType == PlayerType.Local)
    {
      UpgradeManager.Instance.SetButtons(upgradesAvailable);
    }
  }

  void SetUpgrades(int[] upgrades)
  {
    if (playerType != PlayerType.Local)
    {
      return;
    }
    UpgradeManager.Instance.SetButtons(upgrades);
    characterController.UpgradesAvailable = true;
    upgradesAvailable = upgrades;
  }

  /// <summary>
  /// Discards the current offer without adding an ability.
  /// </summary>
  public void DumpUpgrades()
  {
    if (playerType == PlayerType.Local)
    {
      UpgradeManager.Instance.Hide();
    }
    characterController.UpgradesAvailable = false;
    characterController.UpgradeSelected = -1;
  }

  public void Damage(float amount)
  {
    CurrentHealth -= amount;
    // Die runs only on the hit that takes health from above zero to zero or below. With health 3,
    // a hit of 5 leaves -2 and triggers Die. A second hit in the same frame starts from -2 and
    // does not.
    if (CurrentHealth <= 0 && CurrentHealth + amount > 0)
    {
      //Death code
      Die();
    }
    else if(playerType == PlayerType.Local)
    {
      AudioManager.Instance.PlaySound("PlayerDamage");
    }
  }

  public void Die()
  {
    Instantiate(itemDrop, transform.position, Quaternion.identity);
    // Iterates over a copy so summonedUnits can change while each unit dies.
    foreach (Unit u in summonedUnits.ToArray())
    {
      u.Die();
    }
    UnitManager.livingSorcerers.Remove(this);
    Destroy(gameObject);
    GameData.SummonersRemaining--;
    if(GameData.endlessMode)
    {
      // In endless mode, each death adds a new summoner.
      GameStarter.Instance.AddSummoner(true);
    }
  }

  void AddAbility(int index)
  {
    // Slots 0 to 9 are valid, so once ten abilities are held, new ones are ignored.
    if (abilityCount > 9)
    {
      return; //If we are at our ability count limit, don't add it
    }
    abilityIndices[abilityCount] = index;
    abilityCount++;
    if (playerType == PlayerType.Local)
    {
      ButtonManager.Instance.AddButton(index);
      UpgradeManager.Instance.Hide();
    }
  }

  void ActivateAbility(int index)
  {
    // The ability prefab must carry a Unit component. Setting the owner ties the spawned unit to
    // this sorcerer, and resetting the timer starts the slot's cooldown.
    GameObject go = Instantiate(AbilityManager.Instance.Abilities[abilityIndices[index]].Prefab, transform.position, Quaternion.identity);
    Unit unit = go.GetComponent<Unit>();
    unit.owner = this;
    unit.SetMaterial();
    timeSinceUsed[index] = 0f;
    if (playerType == PlayerType.Local)
    {
      ButtonManager.Instance.ActivateButton(index);
    }
  }
  public bool CanUseAbility(int index)
  {
    // An ability is usable only when its slot is filled, its cooldown has elapsed and the current
    // mana covers its cost.
    if (abilityIndices[index] < 0 || timeSinceUsed[index] < AbilityManager.Instance.Abilities[abilityIndices[index]].Cooldown ||
      CurrentMana < AbilityManager.Instance.Abilities[abilityIndices[index]].Cost)
    {
      return false;
    }
    return true;
  }
}
