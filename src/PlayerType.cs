public enum PlayerType
{
    Keyboard,
    AI
}
