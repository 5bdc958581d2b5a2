/*
 * Serves as the base for settings: subclasses call OnChanged to invoke ChangedAction, which may be
 * unset and is excluded from data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Settings
{
    public abstract class Setting
    {
        [IgnoreDataMember]
        public Action ChangedAction { get; set; }

        protected void OnChanged()
        {
            if (ChangedAction != null)
            {
                ChangedAction();
            }
        }
    }
}
