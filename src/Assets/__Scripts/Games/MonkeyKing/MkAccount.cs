namespace ValbeTia.Arcade.MonkeyKing
{
    // The test accounts of MonkeyKingGameController.mkTestAccountDictionary.
    public enum MkAccount
    {
        Account1,
        Account2,
        Account3,
        Account4
    }
}
