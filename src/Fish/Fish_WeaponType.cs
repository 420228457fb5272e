namespace MinoDex.Fish10
{
    // Gun ids of the gun sets: the normal gun and the two super weapons.
    public enum Fish_WeaponType
    {
        Normal = 0,
        MachineGun = 1,
        DrillGun = 2,
    }
}
