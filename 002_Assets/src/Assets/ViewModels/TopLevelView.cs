namespace Assets.ViewModels
{
    /// <summary>
    /// Top-level screen numbers for NavigationSignals.SetTopLevelView (the ScreenKeys values).
    /// </summary>
    public static class TopLevelView
    {
        public const int Lobby = 0;
    }
}
