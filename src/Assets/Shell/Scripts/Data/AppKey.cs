namespace Shell.Data {
    /// <summary>The app (operator brand) a build is made for; its name less the "_" is the key the services take.</summary>
    public enum AppKey {
        _calmebex,
        _live22cash,
        _live22gbl,
        _belsavio
    }
}
