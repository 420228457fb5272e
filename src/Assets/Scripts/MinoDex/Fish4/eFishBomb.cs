namespace MinoDex.Fish4
{
    // The gun type of a shot that sets off the fish bomb's explosion (the shot PreBombExplose sends,
    // HashUtil.WeaponTypes.FISH_BOMB; 6 in the other games).
    public enum eFishBomb
    {
        /// <summary>
        /// Takes the shared constant, so it follows any change there.
        /// </summary>
        Normal = HashUtil.WeaponTypes.FISH_BOMB,
    }
}
