namespace Assets.Scripts.Signals
{
    /// <summary>
    /// Holds the namespace ExistingCharactersViewModel imports; the files use no signal of it.
    /// </summary>
    public static class ScriptSignals
    {
    }
}
