/*
 * An OK dialog that also shows a character and one recap entry per achievement record passed in,
 * each converted to display strings. Pressing OK closes the dialog through
 * DialogViewModel.CloseDialog and then runs the given action.
 */
using System;
using System.Collections.Generic;
using Assets.ViewModels.Dialogs;
using NortaTec.Adventures.Data.AdventureModels;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Dialogs
{
    public class ClueRecapDialogViewModel : OkDialogViewModel
    {
        public ClueRecapDialogViewModel(string title, string text, 
            Character character, List<AchievementRecord> achievements, Action okAction) 
            : base(title, text, okAction)
        {
            m_okAction = okAction;

            Character = character;
            // This OkCommand hides the one declared in OkDialogViewModel. It closes with the same
            // action, so views bound to this type get the same behaviour.
            OkCommand = new Command("Ok", () =>
            {
                CloseDialog(m_okAction);
            });

            m_achievements = achievements;

            CluesFoundForThisAdventure = new List<RecapAchievementsEarnedViewModel>();

            // achievements must not be null; an empty list gives a recap with no entries.
            foreach (var achievementRecord in m_achievements)
            {
                var achievementEarnedModel = new RecapAchievementsEarnedViewModel(achievementRecord);
                CluesFoundForThisAdventure.Add(achievementEarnedModel);
            }

        }

        public Command OkCommand { get; private set; }
        public Character Character { get; private set; }

        public List<RecapAchievementsEarnedViewModel> CluesFoundForThisAdventure { get; private set; }

        /// <summary>
        /// Copies a record's name, image path and description, and turns its date into display
        /// text.
        /// </summary>
        public class RecapAchievementsEarnedViewModel
        {
            public RecapAchievementsEarnedViewModel(AchievementRecord achievementRecord)
            {
                AchievementName = achievementRecord.Name;
                AchievementImagePath = achievementRecord.ImagePath;
                AchievementDescription = achievementRecord.Description;
                // ToShortDateString formats the date according to the current culture.
                AchievementDate = achievementRecord.AchievedOn.ToShortDateString();
            }

            public string AchievementName { get; private set; }
            public string AchievementImagePath { get; private set; }
            public string AchievementDescription { get; private set; }
            public string AchievementDate { get; private set; }
        }

        private List<AchievementRecord> m_achievements;
        private readonly Action m_okAction;
    }
}
