namespace ValbeTia.Arcade.MonkeyKing
{
    // The bonus battles; the bonus icon number is the value + 100.
    public enum BonusType
    {
        SpiderDemon_SpecialBonus101 = 1,
        ErLangShen_CharacterRoyalPick102 = 2,
        DragonKing_SuperBigFour103 = 3,
        PrinceIronFan_LuckyVenture_104 = 4
    }
}
