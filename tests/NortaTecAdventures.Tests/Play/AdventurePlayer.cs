using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Signals;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using Assets.ViewModels.ChooseAdventure;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using NortaTecAdventures.Tests.Program;
using Xunit;

namespace NortaTecAdventures.Tests.Play
{
    /// <summary>
    /// Plays the view's part on the adventure screens of a started program: taps on tiles, rows and
    /// commands, the wheel timers and stop callbacks of the combat and saving-roll screens, and the
    /// dialog buttons (the dialogs shown are kept in order, as the dialog manager receives them).
    /// The timers are fired at once: the view models only wait for the view's call.
    /// </summary>
    public sealed class AdventurePlayer
    {
        private readonly TestProgram m_program;

        public AdventurePlayer(TestProgram program)
        {
            m_program = program;
            ViewSignals.ShowDialog.AddListener(Dialogs.Add);
        }

        public List<IDialogViewModel> Dialogs { get; } = new List<IDialogViewModel>();

        public object Top => m_program.App.TopLevelView;

        public ChooseAdventureViewModel Lobby => Assert.IsType<ChooseAdventureViewModel>(Top);

        public AdventureViewModel Adventure => Assert.IsType<AdventureViewModel>(Top);

        public AdventureRoomViewModel Room => Assert.IsType<AdventureRoomViewModel>(Adventure.CurrentRoomViewModel);

        public string[] Choices => Room.ChoiceCommands.Select(c => c.Name).ToArray();

        /// <summary>The sample character (its copy from the IP data may land a few frames after the lobby).</summary>
        public static Character Character(string name)
        {
            Frames.RunUntil(() => Provider.Get<ICharacterManager>().Characters.Any(c => c.Name == name));
            return Provider.Get<ICharacterManager>().Characters.First(c => c.Name == name);
        }

        /// <summary>Lobby: the adventure's tile, its details' play button.</summary>
        public AdventureDetailsViewModel Details(string adventureId)
        {
            var lobby = Lobby;
            while (lobby.CurrentViewModel != null)
            {
                lobby.GoBack();
            }
            lobby.AdventureCatalogs.First(t => t.Data.StoreItemId == adventureId).Select();
            return Assert.IsType<AdventureDetailsViewModel>(lobby.CurrentViewModel);
        }

        /// <summary>Details, play, the character's row, its details' play button.</summary>
        public AdventureRoomViewModel Start(string adventureId, string characterName)
        {
            Details(adventureId).PlayCommand.Execute();
            return PlayAs(characterName);
        }

        /// <summary>In the character list: the character's row, its details' play button.</summary>
        public AdventureRoomViewModel PlayAs(string characterName)
        {
            Assert.IsType<ExistingCharactersViewModel>(Lobby.CurrentViewModel).AvailableCharacters.First(c => c.Data.Name == characterName).Select();
            Assert.IsType<OutOfAdventureCharacterDetailsViewModel>(Lobby.CurrentViewModel).Play();
            return Room;
        }

        public void Choose(string choice)
        {
            Room.ChoiceCommands.Single(c => c.Name == choice).Execute();
        }

        public void Yes()
        {
            Assert.IsType<YesNoDialogViewModel>(Dialogs.Last()).YesCommand.Execute();
        }

        /// <summary>Presses FIGHT! and plays each round's wheel and texts, then CONTINUE....</summary>
        public CombatViewModel Fight()
        {
            var combat = Assert.IsType<CombatViewModel>(Adventure.CurrentRoomViewModel);
            for (int round = 0; round < 100; round++)
            {
                Assert.True(combat.ShowAttackCommandButton);
                var command = combat.RollAttackCommand;
                command.Execute();
                if (command.Name == "CONTINUE...")
                {
                    return combat;
                }
                Fire(() => combat.CombatDialTimerActive, combat.OnTimerFired);
                Assert.True(combat.CombatDialStopOnOrNearTarget);
                combat.OnWheelHasStopped();
                Fire(() => combat.CombatDialTimerActive, combat.OnTimerFired);
                combat.OnCombatResultTextFinishedFadeIn();
                Fire(() => combat.CombatDialTimerActive, combat.OnTimerFired);
                combat.OnHitStringTextFadedIn();
                Fire(() => combat.CombatDialTimerActive, combat.OnTimerFired);
                combat.OnCombatResultTextFadeOut();
                Fire(() => combat.CombatDialTimerActive, combat.OnTimerFired);
            }
            throw new InvalidOperationException("The combat did not end.");
        }

        /// <summary>SPIN, the timer, the wheel stopped, Continue.</summary>
        public SavingRollViewModel SavingRoll()
        {
            var roll = Assert.IsType<SavingRollViewModel>(Room.ContentOverlay);
            Assert.Equal("SPIN", roll.Command.Name);
            roll.Command.Execute();
            Fire(() => roll.SkillCheckDialTimerActive, roll.OnTimerFired);
            Assert.True(roll.SkillCheckDialStopOnOrNearTarget);
            roll.OnWheelHasStopped();
            Assert.Equal("Continue", roll.Command.Name);
            roll.Command.Execute();
            return roll;
        }

        /// <summary>
        /// Into the warehouse, past its guard (or through the Deep One when the roll fails), and the
        /// crate's item taken.
        /// </summary>
        public void ThroughTheWarehouse()
        {
            Choose("Enter the warehouse");
            Choose("Sneak past the guard");
            if (SavingRoll().Result == "Failed")
            {
                Choose("Fight the Deep One");
                Fight();
            }
            var crate = Assert.IsType<ItemGenerationViewModel>(Room.ContentOverlay);
            crate.ChoiceCommand.Execute();
            crate.ChoiceCommand.Execute();
        }

        private static void Fire(Func<bool> timerActive, Action onTimerFired)
        {
            Assert.True(timerActive());
            onTimerFired();
        }
    }
}
