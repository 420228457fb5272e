namespace ValbeTia.Arcade.MonkeyKing
{
    // Normal plays against the service; TestBattle shows the bonus battle with no server.
    public enum Mode
    {
        Normal,
        TestBattle
    }
}
