namespace NortaTec.Adventures.Signals
{
    /// <summary>
    /// Screen keys sent with NavigationSignals.SetTopLevelView.
    /// </summary>
    public static class TopLevelViewOption
    {
        public const int Menu = 0;
    }
}
