/*
 * Shows the adventure's current room to a view. It picks the room's image and description, fills
 * bracketed expressions in the description from the adventure context, and turns the context's
 * current event into clickable choice commands. UpdateRoom stores the room and builds the first
 * choices. After that, the CurrentEventChanged listener rebuilds them whenever the same context
 * reports a new event while still in that room. Each event type is routed through a dictionary to
 * a handler that clears ChoiceCommands and adds new commands; clicking one makes the context
 * process its current event. Dispose unregisters the listener, and the stat icon methods open one
 * dialog per character attribute.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Menus;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.Services;
using SimpleBind.EventBinding;
using UnityEngine;

namespace Assets.ViewModels.AdventureRunner
{
    public class AdventureRoomViewModel : IDisposable
    {
        readonly IAdventureContext m_adventureContext;
        /// <summary>
        /// The room last passed to UpdateRoom, used to ignore event changes once the context has
        /// moved elsewhere; it is null before the first UpdateRoom and after Dispose.
        /// </summary>
        Room m_room;

        /// <summary>
        /// Lookup is by exact runtime type via GetType, so a subclass of a listed event type is not
        /// matched and falls through to InputRequiredEventHandler.
        /// </summary>
        Dictionary<Type, Action<AdventureEvent>> m_adventureEventHandlers;

        public AdventureRoomViewModel(IAdventureContext adventureContext)
        {
            m_adventureContext = adventureContext;

            CharacterStats = new CharacterStatsViewModel(adventureContext.Character, adventureContext);
            Options = new AdventureRoomOptionsViewModel(adventureContext);

            ChoiceCommands = new System.Collections.ObjectModel.ObservableCollection<Command>();

            // The dictionary must exist before the listener is added, because any dispatch that
            // passes the room check reaches UpdateCurrentChoices, which reads it.
            BuildEventHandlers();

            // The signal is static and keeps this instance referenced and receiving events until
            // Dispose removes the listener.
            NortaTec.Adventures.Signals.AdventureSignals.CurrentEventChanged.AddListener(CurrentEventChangedHandler);
        }

        public CharacterStatsViewModel CharacterStats { get; private set; }
        public string CurrentImage { get; private set; }
        public string Description { get; private set; }
        public System.Collections.ObjectModel.ObservableCollection<Command> ChoiceCommands { get; private set; }
        public AdventureRoomOptionsViewModel Options { get; private set; }
        public bool ShouldShowOptions = true;
        public object ContentOverlay { get; set; }

        public void Dispose()
        {
            CurrentImage = string.Empty;
            Description = string.Empty;
            m_room = null;

            // Clearing drops the commands whose closures still reference this context's events, so
            // a bound view can no longer invoke them.
            ChoiceCommands.Clear();

            NortaTec.Adventures.Signals.AdventureSignals.CurrentEventChanged.RemoveListener(CurrentEventChangedHandler);

            if (CharacterStats != null)
            {
                CharacterStats.Dispose();
            }
        }

        /// <summary>
        /// currentRoom is dereferenced right away and must not be null.
        /// </summary>
        public void UpdateRoom(Room currentRoom)
        {
            m_room = currentRoom;

            // When the VISITED flag is set, each visited variant is used, and each one falls back
            // to the normal image or description if it is null or empty.
            var visited = m_room.IsAttributeFlagTrue("VISITED");

            if (visited)
            {
                CurrentImage = String.IsNullOrEmpty(currentRoom.VisitedImagePath) ? currentRoom.ImagePath : currentRoom.VisitedImagePath;
                SetDescription(String.IsNullOrEmpty(currentRoom.VisitedDescription) ? currentRoom.Description : currentRoom.VisitedDescription);
            }
            else
            {
                CurrentImage = currentRoom.ImagePath;
                SetDescription(currentRoom.Description);
            }

            // Choices are rebuilt for whatever event the context holds now, not for anything taken
            // from the room.
            UpdateCurrentChoices();
        }

        /// <summary>
        /// Matches are taken from the original text, and each match is evaluated against the
        /// context; Replace then swaps every occurrence of that text. If the same bracketed text
        /// appears twice, the first iteration replaces both copies, and the second finds nothing
        /// left to replace. A null result becomes an empty string, which removes the bracketed
        /// text.
        /// </summary>
        void SetDescription(string description)
        {
            // Find all bracketed string of characters.

            var matches = AdventureExpression.BraketRegEx.Matches(description);

            if (matches.Count > 0)
            {
                foreach (Match match in matches)
                {
                    var expression = new AdventureExpression(match.Value);

                    var result = expression.Evaluate(m_adventureContext) ?? string.Empty;

                    description = description.Replace(match.Value, result.ToString());
                }
            }

            Description = description;
        }

        void CurrentEventChangedHandler(IAdventureContext context)
        {
            // Reference comparisons: signals from other contexts, or from this context after it
            // has left the displayed room, leave the choices unchanged.
            if (context == m_adventureContext && m_adventureContext.CurrentRoom == m_room)
            {
                UpdateCurrentChoices();
            }
        }

        void BuildEventHandlers()
        {
            // ChoiceEvent and GotoRoomEvent map to the same handler that unlisted types fall back
            // to; only the saving roll and display group types get their own handlers.
            m_adventureEventHandlers = new Dictionary<Type, Action<AdventureEvent>>
            {
                 { typeof(ChoiceEvent), InputRequiredEventHandler },
                { typeof(SavingRollEvent), SavingRollEventHandler },
                 { typeof(GotoRoomEvent), InputRequiredEventHandler },
                { typeof(DisplayGroupEvent), DisplayGroupEventHandler },
            };
        }

        /// <summary>
        /// Builds one command per display id, named after the input event the id resolves to in the
        /// group. Ids that do not resolve to an InputRequiredAdventureEvent are logged and skipped,
        /// so the list can be shorter than DisplayIds.
        /// </summary>
        void DisplayGroupEventHandler(AdventureEvent currentEvent)
        {
            var displayGroup = currentEvent as DisplayGroupEvent;

            ChoiceCommands.Clear();

            foreach (var displayId in displayGroup.DisplayIds)
            {
                var inputEvent = displayGroup.EventGroup.GetEvent(displayId) as InputRequiredAdventureEvent;
                if (inputEvent != null)
                {
                    // inputEvent is declared inside the loop body, so each command's closure keeps
                    // its own event.
                    ChoiceCommands.Add(new Command(inputEvent.Name, () =>
                    {
                        ExecuteDisplayGroup(displayGroup, inputEvent);
                    }));
                }
                else
                {
                    Debug.LogError("DisplayId was not found in Event Group");
                }
            }
        }

        void ExecuteDisplayGroup(DisplayGroupEvent displayGroup, InputRequiredAdventureEvent inputEvent)
        {
            // The chosen member is recorded on the group before the group itself is processed as
            // the current event.
            displayGroup.EventToExecute = inputEvent;
            ExecuteAction(displayGroup);
        }

        void SavingRollEventHandler(AdventureEvent currentEvent)
        {
            var savingRoll = currentEvent as SavingRollEvent;

            // savingRoll.Attribute indexes AttributeDefinitions. An unnamed roll gets the label
            // "Roll for " plus that attribute's name.
            var characterAttributeName = AdventureObject.AttributeDefinitions[savingRoll.Attribute].Name;
            var desciption = String.IsNullOrEmpty(savingRoll.Name) ? string.Format("Roll for {0}", characterAttributeName) : savingRoll.Name;

            ChoiceCommands.Clear();
            ChoiceCommands.Add(new Command(desciption, () => { ExecuteAction(savingRoll); }));
        }

        void InputRequiredEventHandler(AdventureEvent currentEvent)
        {
            // Events that are not InputRequiredAdventureEvent give null here and leave the
            // existing commands as they are.
            var choice = currentEvent as InputRequiredAdventureEvent;

            if (choice != null)
            {
                ChoiceCommands.Clear();
                ChoiceCommands.Add(new Command(choice.Name, () => ExecuteAction(choice)));
            }
        }

        /// <summary>
        /// The argument is only logged and compared; ProcessCurrentEvent acts on whatever event the
        /// context currently holds. If that same object is still current afterwards, the existing
        /// commands are kept.
        /// </summary>
        void ExecuteAction(AdventureEvent adventureEvent)
        {
            Debug.Log("Room - Execute Action: " + adventureEvent);

            m_adventureContext.ProcessCurrentEvent();

            if (m_adventureContext.CurrentEvent != adventureEvent)
            {
                UpdateCurrentChoices();
            }
        }

        public void Continue()
        {
            NavigationSignals.SetTopLevelView.Dispatch(TopLevelView.Lobby);
        }

        void UpdateCurrentChoices()
        {
            var currentEvent = m_adventureContext.CurrentEvent;

            // With no current event, the previous commands stay visible.
            if (currentEvent == null)
                return;

            Action<AdventureEvent> handler;
            if (m_adventureEventHandlers.TryGetValue(currentEvent.GetType(), out handler))
            {
                handler(currentEvent);
            }
            else
            {
                InputRequiredEventHandler(currentEvent);
            }
        }

        /// <summary>
        /// The result of GetAttributeOrNull is dereferenced, so the character must have a HEALTH
        /// attribute; the dialog receives a no-op callback.
        /// </summary>
        public void OnHealthIconClicked()
        {
            var attributeDef = m_adventureContext.Character.GetAttributeOrNull("HEALTH").AttributeDefinition;
            var dialogModel = new StatDescriptionDialogViewModel("Health", attributeDef.FullDescription, m_adventureContext.Character.GetAttributeValueOrZero("HEALTH").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(dialogModel);
        }

        /// <summary>
        /// Same pattern as health, for the SANITY attribute; the three methods below repeat it for
        /// ATHL, INT and APP.
        /// </summary>
        public void OnSanityIconClicked()
        {
            var attributeDef = m_adventureContext.Character.GetAttributeOrNull("SANITY").AttributeDefinition;
            var dialogModel = new StatDescriptionDialogViewModel("Sanity", attributeDef.FullDescription, m_adventureContext.Character.GetAttributeValueOrZero("SANITY").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(dialogModel);
        }

        public void OnAthleticismIconClicked()
        {
            var attributeDef = m_adventureContext.Character.GetAttributeOrNull("ATHL").AttributeDefinition;
            var dialogModel = new StatDescriptionDialogViewModel("Athleticism", attributeDef.FullDescription, m_adventureContext.Character.GetAttributeValueOrZero("ATHL").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(dialogModel);
        }

        public void OnIntelligenceIconClicked()
        {
            var attributeDef = m_adventureContext.Character.GetAttributeOrNull("INT").AttributeDefinition;
            var dialogModel = new StatDescriptionDialogViewModel("Intelligence", attributeDef.FullDescription, m_adventureContext.Character.GetAttributeValueOrZero("INT").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(dialogModel);
        }

        public void OnAppearanceIconClicked()
        {
            var attributeDef = m_adventureContext.Character.GetAttributeOrNull("APP").AttributeDefinition;
            var dialogModel = new StatDescriptionDialogViewModel("Appearance", attributeDef.FullDescription, m_adventureContext.Character.GetAttributeValueOrZero("APP").ToString(), () => { });
            ViewSignals.ShowDialog.Dispatch(dialogModel);
        }
    }
}
