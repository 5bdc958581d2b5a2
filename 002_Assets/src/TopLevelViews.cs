/// <summary>
/// Top-level screen numbers (the ScreenKeys values) for NavigationSignals.SetTopLevelView.
/// </summary>
public enum TopLevelViews
{
	MainMenu = 0,
	CharacterCreation = 1,
	ExistingCharacters = 2
}
