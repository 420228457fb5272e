// Stand-in for the third-party sound manager plug-in: what a sound effect lowers while it plays.
public enum SoundDuckingSetting
{
    DoNotDuck,
    OnlyDuckMusic,
    DuckAll
}
