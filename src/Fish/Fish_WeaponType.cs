namespace MinoDex.Fish10
{
    // Gun ids of the gun sets, as the FishGameController's gun list numbers them: the normal gun and the two super weapons.
    public enum Fish_WeaponType
    {
        Normal = 1,
        DrillGun = 4,
        MachineGun = 13,
    }
}
