using System;

namespace Assets.ViewModels.Interfaces
{
    /// <summary>
    /// A dialog shown through ViewSignals.ShowDialog. Raising Close, from any thread, takes it down.
    /// </summary>
    public interface IDialogViewModel
    {
        event EventHandler Close;

        string Title { get; }

        string Text { get; }
    }
}
