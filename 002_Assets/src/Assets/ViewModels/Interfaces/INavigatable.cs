namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// Told when it becomes the shown view model and when it stops being shown.
    /// </summary>
    public interface INavigatable
    {
        void NavigatedTo();

        void NavigatedAway();
    }
}
