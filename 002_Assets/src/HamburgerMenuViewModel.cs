/// <summary>
/// The side menu. Screens show or hide it; it answers taps only once the start-up slide has
/// enabled it.
/// </summary>
public class HamburgerMenuViewModel
{
	public bool isVisible { get; set; }

	public bool isEnabled { get; set; }
}
