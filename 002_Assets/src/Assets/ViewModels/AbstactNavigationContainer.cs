using System.Collections.Generic;
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels
{
    /// <summary>
    /// A view model that shows its own content or one child at a time. CurrentViewModel is null
    /// while the container's own content shows; going back from the first child returns there and
    /// calls NavigatedTo on the container.
    /// </summary>
    public abstract class AbstactNavigationContainer : INavigationContainer, INavigatable
    {
        private readonly Stack<object> m_backStack = new Stack<object>();

        protected AbstactNavigationContainer()
        {
        }

        public object CurrentViewModel { get; private set; }

        public virtual void NavigatedTo()
        {
        }

        public virtual void NavigatedAway()
        {
        }

        public virtual void GoForward(object viewModel)
        {
            var current = CurrentViewModel as INavigatable;
            if (current != null)
            {
                current.NavigatedAway();
            }

            if (CurrentViewModel != null)
            {
                m_backStack.Push(CurrentViewModel);
            }

            CurrentViewModel = viewModel;

            var next = viewModel as INavigatable;
            if (next != null)
            {
                next.NavigatedTo();
            }
        }

        public void GoBack()
        {
            // Already showing its own content: there is nothing to go back from.
            if (CurrentViewModel == null)
            {
                return;
            }

            var current = CurrentViewModel as INavigatable;
            if (current != null)
            {
                current.NavigatedAway();
            }

            CurrentViewModel = m_backStack.Count > 0 ? m_backStack.Pop() : null;

            if (CurrentViewModel == null)
            {
                NavigatedTo();
            }
            else
            {
                var previous = CurrentViewModel as INavigatable;
                if (previous != null)
                {
                    previous.NavigatedTo();
                }
            }
        }
    }
}
