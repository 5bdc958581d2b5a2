namespace NortaTec.Adventures.Signals
{
    /// <summary>
    /// Screen keys sent with NavigationSignals.SetTopLevelView.
    /// </summary>
    public static class NavigationLevels
    {
        public const int MainMenu = 0;
    }
}
