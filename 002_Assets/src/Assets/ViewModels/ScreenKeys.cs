namespace Assets.ViewModels
{
    /// <summary>
    /// Keys of the registered top-level screens. NavigationSignals.SetTopLevelView carries the same
    /// numbers as plain ints.
    /// </summary>
    public enum ScreenKeys
    {
        ChooseAdventure = 0,
        CreateCharacter = 1,
        ExistingCharacters = 2,
        AdventureRunner = 3
    }
}
