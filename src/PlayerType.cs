/// <summary>
/// Lists player control kinds; Local shares Keyboard's value, so the two compare equal.
/// </summary>
public enum PlayerType
{
    Keyboard,
    AI,
    Local = Keyboard
}
