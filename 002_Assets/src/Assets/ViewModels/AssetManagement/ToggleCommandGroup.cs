/*
 * Tracks a single current command among a list of ToggleCommands. When a command turns on, the
 * previous one is switched off. When RequiredSelection is set, turning the current one off queues
 * it to turn back on. Adding and removing a command also sets or clears its reference to this
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;

namespace Assets.ViewModels.AssetManagement
{
    public class ToggleCommandGroup
    {
        private ToggleCommand m_currentIsOnCommand;

        private readonly List<ToggleCommand> m_toggleCommands = new List<ToggleCommand>();

        public List<ToggleCommand> Commands { get { return m_toggleCommands; } }

        public bool RequiredSelection { get; set; }

        public void EnsureCommandIsToggled()
        {
            if (m_currentIsOnCommand == null && m_toggleCommands.Any())
            {
                m_toggleCommands.First().IsOn = true;
            }
        }

        public void AddToggleCommand(ToggleCommand command)
        {
            if (command != null)
            {
                m_toggleCommands.Add(command);
                command.ToggleCommandGroup = this;
            }
        }

        public void RemoveToggleCommand(ToggleCommand command)
        {
            if (command != null)
            {
                m_toggleCommands.Remove(command);
                command.ToggleCommandGroup = null;
            }
        }

        public void ToggledOff(ToggleCommand toggleCommand)
        {
            if (m_currentIsOnCommand == toggleCommand)
            {
                m_currentIsOnCommand = null;
                if (RequiredSelection)
                {
                    var taskManager = Provider.Get<ITaskManager>();
                    // The command is set back on later, on the main thread, through the task
                    // manager with a fresh task id and a delay of 100, not inside this call.
                    taskManager.QueueDelayOnMain(() => toggleCommand.IsOn = true, taskManager.NextTaskId, 100);
                }
            }
        }

        public void ToggledOn(ToggleCommand toggleCommand)
        {
            if (toggleCommand != m_currentIsOnCommand)
            {
                var lastCurrentIsOn = m_currentIsOnCommand;

                // The current command is replaced before the old one is switched off, so a
                // ToggledOff for the old one finds it no longer current and does not queue it back
                // on.
                m_currentIsOnCommand = toggleCommand;

                if (lastCurrentIsOn != null)
                {
                    lastCurrentIsOn.IsOn = false;
                }
            }
        }
    }
}
