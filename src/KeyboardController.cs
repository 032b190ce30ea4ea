/*
 * Maps keyboard input to the shared controller flags each frame, after base.Update clears them.
 */
using UnityEngine;

public class KeyboardController : CharacterController
{
    /// <summary>
    /// Slot i fires from the i-th key in either row; the tenth slot uses the 0 keys.
    /// </summary>
    public KeyCode[] AbilityKeyCodes = { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7, KeyCode.Alpha8, KeyCode.Alpha9, KeyCode.Alpha0 };
    public KeyCode[] AltAbilityKeyCodes = { KeyCode.Keypad1, KeyCode.Keypad2, KeyCode.Keypad3, KeyCode.Keypad4, KeyCode.Keypad5, KeyCode.Keypad6, KeyCode.Keypad7, KeyCode.Keypad8, KeyCode.Keypad9, KeyCode.Keypad0 };


    //W A S D
    //Z Q S D
    public KeyCode[] movementUpKeys = { KeyCode.W, KeyCode.Z };
    public KeyCode[] movementLeftKeys = { KeyCode.A, KeyCode.Q };
    public KeyCode[] movementDownKeys = { KeyCode.S, KeyCode.S };
    public KeyCode[] movementRightKeys = { KeyCode.D, KeyCode.D };

    public override void Update()
    {
        base.Update();

        // GameData.KeysetSelected picks the column, 0 or 1, in each key pair. Up beats down and
        // right beats left when both are held.
        if (Input.GetKey(movementUpKeys[GameData.KeysetSelected]))
            IsMovingUp = true;
        else if (Input.GetKey(movementDownKeys[GameData.KeysetSelected]))
            IsMovingDown = true;
        if (Input.GetKey(movementRightKeys[GameData.KeysetSelected]))
            IsMovingRight = true;
        else if (Input.GetKey(movementLeftKeys[GameData.KeysetSelected]))
            IsMovingLeft = true;

        // Min bounds the loop by the shorter key array.
        for (int i = 0; i < AbilityKeyCodes.Length.Min(AltAbilityKeyCodes.Length); i++)
            if (Input.GetKey(AbilityKeyCodes[i]) || Input.GetKey(AltAbilityKeyCodes[i]))
                ActivateAbility[i] = true;

        
        // -1 means no pick this frame; GetKeyDown makes each pick fire once per press rather than
        // while the key is held.
        UpgradeSelected = -1;
        if (UpgradesAvailable)
        {
            //e r f to pick; x to dump

            if (Input.GetKeyDown(KeyCode.E))
                UpgradeSelected = 0;
            else if (Input.GetKeyDown(KeyCode.R))
                UpgradeSelected = 1;
            else if (Input.GetKeyDown(KeyCode.F))
                UpgradeSelected = 2;
            else if (Input.GetKeyDown(KeyCode.X))
                sorcerer.DumpUpgrades();
        }
    }
}
