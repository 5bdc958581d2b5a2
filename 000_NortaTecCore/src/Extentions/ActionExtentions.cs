using System;

namespace NortaTec.Core.Extentions
{
    public static class ActionExtentions
    {
        /// <summary>
        /// Invokes the action on the calling thread if there is one; a null action does nothing.
        /// </summary>
        public static void TryExecute(this Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        /// <summary>
        /// Invokes the action with the argument if there is one; a null action does nothing.
        /// </summary>
        public static void TryExecute<T>(this Action<T> action, T arg)
        {
            if (action != null)
            {
                action(arg);
            }
        }
    }
}
