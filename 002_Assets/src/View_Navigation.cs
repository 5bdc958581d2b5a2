/// <summary>
/// Top-level screen numbers (the ScreenKeys values) for NavigationSignals.SetTopLevelView.
/// </summary>
public static class View_Navigation
{
	public const int HEROES = 2;
}
