namespace MinoDex.Fish4
{
    public static class HashUtil
    {
        // Fish types: above multi_color_supreme a fish can be picked as the lightning's target.
        public enum FishTypes
        {
            multi_color_supreme = 9,
        }

        // Gun types of the special weapons.
        public enum WeaponTypes
        {
            WIKI_BALL = 3,
            FISH_BOMB = 6,
            FIRE_STORM = 9,
        }
    }
}
