namespace UtilityBox {
    /// <summary>The singleton base under its UtilityBox name: the same as Shell.Stucture.Singleton.</summary>
    public class Singleton<T> : Shell.Stucture.Singleton<T> where T : Singleton<T> {
    }
}
