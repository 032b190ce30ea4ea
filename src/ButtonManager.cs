/*
 * Spawns ability buttons under this object and forwards activation requests to them by index.
 * AddButton caps the list at ten and assigns each new button an ability and a 1-based key number.
 * ActivateButton ignores indexes outside the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour
{
    private static ButtonManager instance;
    public static ButtonManager Instance => instance;

    [SerializeField] private GameObject buttonPrefab;
    [SerializeField] private List<UnitButtonController> buttons = new List<UnitButtonController>();

    private void Start()
    {
        instance = this;
    }

    public int AddButton(int AbilityIndex)
    {
        // Ten matches the size of the ability event and availability arrays; when full, -1 is
        // returned.
        if (buttons.Count == 10) return -1;

        UnitButtonController btn = Instantiate(buttonPrefab, transform).GetComponent<UnitButtonController>();
        buttons.Add(btn);

        btn.SetData(AbilityIndex);
        // The key number is the new count, so the first button gets key 1.
        btn.SetUnitButtonKey(buttons.Count);

        // The result is the button's position among this transform's children, which equals its
        // list index only when no other children are present.
        return transform.childCount - 1;
    }

    public void ActivateButton(int index)
    {
        if (index < 0 || index >= buttons.Count)
            return;

        buttons[index].AbilityUsed();
    }
}
