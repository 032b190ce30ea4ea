/*
 * Holds ten ability event slots, one per ability index, each wrapping a delegate that receives the
 * Sorcerer that used the ability. EventElement overloads + and - so handlers can be added with +=
 * on an array slot, and Dispatch calls them only if any exist.
 */
using UnityEngine;

public static class EventManager
{
    public delegate void AbilityEventNotify(Sorcerer s);
    public static EventElement[] OnAbilityUsed = new EventElement[10];
    /// <summary>
    /// Every slot is filled before first use, so OnAbilityUsed[i] is never null for i 0 to 9.
    /// </summary>
    static EventManager() { ClearAllAbilityEvents(); }
    /// <summary>
    /// Replacing the element drops all handlers registered on that slot.
    /// </summary>
    public static void ClearAbilityEvent(int num) { OnAbilityUsed[num] = new EventElement(); }
    public static void ClearAllAbilityEvents() { for (int i = 0; i < OnAbilityUsed.Length; i++) { ClearAbilityEvent(i); } }
}
public class EventElement
{
    protected event EventManager.AbilityEventNotify eventdelegate;
    public void Dispatch(Sorcerer s)
    {
        if (eventdelegate != null)
            eventdelegate(s);
    }

    /// <summary>
    /// Modifies the same element and returns it, so OnAbilityUsed[i] += handler keeps the slot's
    /// existing object.
    /// </summary>
    public static EventElement operator +(EventElement kElement, EventManager.AbilityEventNotify kDelegate)
    {
        kElement.eventdelegate += kDelegate;
        return (kElement);
    }

    public static EventElement operator -(EventElement kElement, EventManager.AbilityEventNotify kDelegate)
    {
        kElement.eventdelegate -= kDelegate;
        return (kElement);
    }

}
