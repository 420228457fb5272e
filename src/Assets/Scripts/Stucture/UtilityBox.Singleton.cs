namespace UtilityBox
{
    /// <summary>The scene-wide single instance of T, the one of Shell.Stucture.Singleton under the UtilityBox name.</summary>
    public class Singleton<T> : Shell.Stucture.Singleton<T> where T : Singleton<T>
    {
    }
}
