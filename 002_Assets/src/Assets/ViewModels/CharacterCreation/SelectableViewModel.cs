using System;

namespace Assets.ViewModels.CharacterCreation
{
    /// <summary>
    /// A list entry around one data item. Select, called by the view on a tap, reports the entry
    /// to the owner's action, which sets IsSelected.
    /// </summary>
    public class SelectableViewModel<T>
    {
        private readonly Action<SelectableViewModel<T>> m_onSelectedAction;

        public SelectableViewModel(T data, Action<SelectableViewModel<T>> onSelectedAction)
        {
            Data = data;
            m_onSelectedAction = onSelectedAction;
        }

        public T Data { get; private set; }

        public bool IsSelected { get; set; }

        public void UpdateData(T data)
        {
            Data = data;
        }

        public void Select()
        {
            if (m_onSelectedAction != null)
            {
                m_onSelectedAction(this);
            }
        }
    }
}
