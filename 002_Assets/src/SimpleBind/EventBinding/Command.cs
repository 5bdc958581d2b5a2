using System;

namespace SimpleBind.EventBinding
{
    /// <summary>
    /// A labelled action a view binds a button to. Execute runs the action only while CanExecute
    /// is true; a null action does nothing and a null check always allows it.
    /// </summary>
    public class Command
    {
        private readonly Action m_execute;
        private readonly Func<bool> m_canExecute;

        public Command(string name, Action execute)
            : this(name, execute, null)
        {
        }

        public Command(string name, Action execute, Func<bool> canExecute)
        {
            Name = name;
            m_execute = execute;
            m_canExecute = canExecute;
        }

        public string Name { get; private set; }

        public bool CanExecute()
        {
            return m_canExecute == null || m_canExecute();
        }

        public virtual void Execute()
        {
            if (m_execute != null && CanExecute())
            {
                m_execute();
            }
        }
    }
}
