// Plays Unity's part: runs the frames, holds keys, clicks buttons, types into fields, and prints the screen.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Static driver for the stubbed engine. Commands turn into whole frames of PlayerLoop.RunFrame at
/// a fixed step, and Screen reads the live objects back as text.
/// </summary>
public static class Host
{
    /// <summary>
    /// This is the fixed frame length in seconds, handed to every frame, so frame counts map
    /// straight to game time: 30 frames make one second.
    /// </summary>
    public const float FrameTime = 1f / 30;

    /// <summary>
    /// Scene builders must be registered before the load. LoadScene only takes effect at a frame's
    /// end, so Settle runs the frames that build the menu.
    /// </summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("MenuScene");
        Settle();
    }

    /// <summary>
    /// Runs up to count frames with the same keys held throughout, and stops early once
    /// Application.Quit has been called. A count of zero or less runs nothing. For example,
    /// Frames(30, KeyCode.W) holds W for one second of game time.
    /// </summary>
    public static void Frames(int count, params KeyCode[] keys)
    {
        for (int i = 0; i < count && !Application.hasQuit; i++)
        {
            PlayerLoop.RunFrame(FrameTime, keys);
        }
    }

    // Carries out one command line; returns why it could not, or null.
    public static string Execute(string line)
    {
        // Runs of spaces count as one separator, so "hold  W 10" gives three words. A blank line
        // gives no words and is ignored.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return null;
        }
        try
        {
            switch (words[0])
            {
                case "wait":
                    // A bare "wait" with no count throws IndexOutOfRangeException on words[1],
                    // which the catch below turns into a message.
                    Frames(int.Parse(words[1]));
                    return null;
                case "hold":
                    // The last word is the frame count, and every word between the first and the
                    // last is a key name. So "hold W D 15" holds W and D for 15 frames, and "hold
                    // 15" runs 15 frames with no key. Names must match the KeyCode members
                    // exactly; an unknown name throws ArgumentException.
                    Frames(int.Parse(words[^1]), words[1..^1].Select(Enum.Parse<KeyCode>).ToArray());
                    return null;
                case "type":
                    // Fields are matched by object name among active ones only, and the first
                    // match wins when names repeat.
                    TMP_InputField field = Object.FindObjectsOfType<TMP_InputField>().FirstOrDefault(f => f.name == words[1]);
                    if (field == null)
                    {
                        return $"No field {words[1]} on screen";
                    }
                    // The rest of the line, rejoined with single spaces, replaces the text, so
                    // "type Name" alone clears the field.
                    field.text = string.Join(' ', words.Skip(2));
                    break;
                case "lobby":
                    Transform rows = GameObject.Find("LobbyList")?.transform;
                    // Rows are counted from 1 and map to child index row - 1, so "lobby 2" clicks
                    // the second child of LobbyList. A non-number throws FormatException before
                    // the row check.
                    int row = int.Parse(words[1]);
                    if (rows == null || row < 1 || row > rows.childCount)
                    {
                        return $"No lobby row {row} on screen";
                    }
                    Click(rows.GetChild(row - 1).GetComponent<Button>());
                    break;
                default:
                    // Any other first word is taken as a button's object name.
                    Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == words[0]);
                    if (button == null)
                    {
                        return $"No button {words[0]} on screen";
                    }
                    // The optional second word is stored before the click. With none it is reset
                    // to null, so a word from an earlier command is not left behind.
                    Scenes.Argument = words.Length > 1 ? words[1] : null;
                    Click(button);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
        {
            // Only these four exception kinds become a message; any other exception goes on to the
            // caller. No frame is settled for a line that could not be read.
            return $"Cannot read '{line}': {e.Message}";
        }
        // Acting commands (type, lobby, button) run one frame here, or two after a scene load.
        // Wait and hold returned earlier without this.
        Settle();
        return null;
    }

    /// <summary>
    /// Every lookup goes through the Find methods, so the snapshot lists only active, undestroyed
    /// objects.
    /// </summary>
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"== {SceneManager.activeSceneName}");
        // A panel is any active Transform whose name ends in "Panel", so one hidden with
        // SetActive(false) drops out of this list.
        screen.AppendLine("Panels: " + string.Join(", ", Object.FindObjectsOfType<Transform>().Where(t => t.name.EndsWith("Panel")).Select(t => t.name)));
        foreach (TextMeshProUGUI text in Object.FindObjectsOfType<TextMeshProUGUI>())
        {
            screen.AppendLine($"{text.name}: {text.text.Replace('\n', ' ')}");
        }
        foreach (TMP_InputField field in Object.FindObjectsOfType<TMP_InputField>())
        {
            screen.AppendLine($"{field.name}: [{field.text.Replace('\n', ' ')}]");
        }
        foreach (Image image in Object.FindObjectsOfType<Image>().Where(i => i.enabled))
        {
            // Each part is printed only when it says something: a missing sprite, a missing
            // RectTransform or a white colour adds nothing. The height uses invariant culture, so
            // it reads "height 40.0" on any machine.
            string sprite = image.sprite == null ? "" : " " + image.sprite.name;
            string height = image.rectTransform == null ? "" : string.Format(CultureInfo.InvariantCulture, " height {0:F1}", image.rectTransform.rect.height);
            string colour = image.color.Equals(Color.white) ? "" : $" colour {image.color}";
            screen.AppendLine($"{image.name}:{sprite}{height}{colour}");
        }
        screen.AppendLine("Buttons: " + string.Join(", ", Object.FindObjectsOfType<Button>().Select(b => b.name)));
        FloorGenerator floor = Object.FindObjectOfType<FloorGenerator>();
        if (floor != null)
        {
            // Children whose names start with "Wall" are counted together as "walls". The rest are
            // grouped by name with "(Clone)" removed, so two clones of an object named Door show
            // as "2 Door".
            screen.AppendLine("Floor: " + string.Join(", ", floor.transform.Cast<Transform>()
                .GroupBy(t => t.name.StartsWith("Wall") ? "walls" : t.name.Replace("(Clone)", "")).Select(g => $"{g.Count()} {g.Key}")));
        }
        foreach (Sorcerer sorcerer in Object.FindObjectsOfType<Sorcerer>())
        {
            // Units are grouped by runtime type name, with current and maximum hit points summed.
            // Two units of one type at 3.5 and 4 of 5 each print as "Type 2 (7.5/10)".
            string units = string.Join(", ", sorcerer.summonedUnits.GroupBy(u => u.GetType().Name).Select(g => string.Format(CultureInfo.InvariantCulture,
                "{0} {1} ({2:F1}/{3})", g.Key, g.Count(), g.Sum(u => u.hitPoints), g.Sum(u => u.maxHitPoints))));
            screen.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} at {1} health {2:F1}/{3} mana {4:F1}/{5} colour {6} look {7} units: {8}",
                sorcerer.gameObject.tag, sorcerer.transform.position, sorcerer.CurrentHealth, sorcerer.MaxHealth, sorcerer.CurrentMana, sorcerer.MaxMana,
                sorcerer.sorcererMaterial?.GetColor("_HighlightColor"), sorcerer.GetComponent<SpriteRenderer>().sprite?.name, units));
        }
        GameObject[] items = GameObject.FindGameObjectsWithTag("Upgrade");
        if (items.Length > 0)
        {
            screen.AppendLine("Upgrade items at " + string.Join(", ", items.Select(i => i.transform.position)));
        }
        if (UpgradeManager.Instance != null && UpgradeManager.Instance.gameObject.activeSelf)
        {
            // Exactly three offers are listed, labelled E, R and F in that order and read from
            // index 0 to 2 of Scenes.UpgradeImages and Scenes.UpgradeCosts. They appear only while
            // the manager's own object is active.
            screen.AppendLine("Upgrades on offer: " + string.Join(", ", Enumerable.Range(0, 3).Select(i =>
                $"{"ERF"[i]} {Scenes.UpgradeImages[i].sprite?.name} ({Scenes.UpgradeCosts[i].text})")));
        }
        return screen.ToString();
    }

    // A click's handler throwing is logged, as Unity's event system does.
    static void Click(Button button)
    {
        try
        {
            // Because the exception stops here, Execute still settles the frame and the screen is
            // still printed after a failing handler.
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }

    // Runs the frame that carries out a command, and one more when it loaded a scene, so that the scene starts.
    static void Settle()
    {
        // The name is taken before the frame, and a different name after it means a scene was
        // loaded. Reloading the same scene keeps the name, so no second frame runs then.
        string scene = SceneManager.activeSceneName;
        Frames(1);
        if (scene != SceneManager.activeSceneName)
        {
            Frames(1);
        }
    }
}
