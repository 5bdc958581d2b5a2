namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// Shows child view models one at a time, with a way back to the previous one.
    /// </summary>
    public interface INavigationContainer
    {
        void GoBack();

        void GoForward(object viewModel);
    }
}
