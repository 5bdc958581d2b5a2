using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels
{
    /// <summary>
    /// A child view model that knows the container it is shown in.
    /// </summary>
    public abstract class NavigatableViewModel : INavigatable
    {
        protected NavigatableViewModel(INavigationContainer parent)
        {
            Parent = parent;
        }

        public INavigationContainer Parent { get; private set; }

        public virtual void NavigatedTo()
        {
        }

        public virtual void NavigatedAway()
        {
        }
    }
}
