/*
 * Builds the end-of-adventure score screen from a finished adventure context, entirely in the
 * constructor. It plays a completion sound and copies the character's name, image and five
 * attribute values as strings. It then picks one outcome flag with its message and collects the
 * achievements this character earned in this adventure. The CloseScoreScreen command plays the
 * menu sound and returns to the lobby.
 */
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Core.Services;

namespace Assets.ViewModels.AdventureRunner
{
    using NortaTec.Adventures.Data;

    public class AdventureScoreViewModel
    {
        public AdventureScoreViewModel(Dictionary<string, float> characterScoreElements, IAdventureContext adventureContext)
        {
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Adventure_Complete");

            CharacterName = adventureContext.Character.Name;
            CharacterImagePath = adventureContext.Character.ImagePath;
            AthleticismValue = adventureContext.Character.GetAttributeValueOrZero("ATHL").ToString();
            IntelligenceValue = adventureContext.Character.GetAttributeValueOrZero("INT").ToString();
            AppearanceValue = adventureContext.Character.GetAttributeValueOrZero("APP").ToString();
            SanityValue = adventureContext.Character.GetAttributeValueOrZero("SANITY").ToString();
            HealthValue = adventureContext.Character.GetAttributeValueOrZero("HEALTH").ToString();

            // Sanity and health are parsed back from the strings just built, so they must format
            // as plain integers; a string such as "2.5" would make int.Parse throw.
            int sanity = int.Parse(SanityValue);
            int health = int.Parse(HealthValue);

            // Status is checked first, so Complete or Fail wins even when sanity or health is at
            // zero. Sanity is checked before health, so with sanity 0 and health -2 the result is
            // insanity. If no branch matches, all four flags stay false and AdventureCompleteText
            // stays null.
            if (adventureContext.Status == CompleteAdventureStatus.Complete)
            {
                this.Completed = true;
                this.Failed = false;
                this.Insaned = false;
                this.Dead = false;
                this.AdventureCompleteText = "You have survived!";
            }
            else if (adventureContext.Status == CompleteAdventureStatus.Fail)
            {
                this.Completed = false;
                this.Failed = true;
                this.Insaned = false;
                this.Dead = false;
                this.AdventureCompleteText = "You have failed in your efforts.";
            }
            else if (sanity <= 0)
            {
                this.Completed = false;
                this.Failed = false;
                this.Insaned = true;
                this.Dead = false;
                this.AdventureCompleteText = "The strain is too much. A fragile human part of your mind breaks and gives way to insanity.";
            }
            else if (health <= 0)
            {
                this.Completed = false;
                this.Failed = false;
                this.Insaned = false;
                this.Dead = true;
                this.AdventureCompleteText = "You slip into oblivion as your wounds prove fatal.";
            }

            // Keeps only the part before the first underscore, for example "abc_2" becomes "abc";
            // an id without an underscore is used whole.
            var adventureId = adventureContext.Adventure.Id.Split('_')[0];                        
            var adventureAchievementIds = Provider.Get<IAchievementSystem>().GetAllAchievementByAdventure(adventureId).Select(a => a.Key).ToList();

            // A record counts only if the current character's Guid earned it and its key belongs
            // to this adventure's achievement keys.
            Achievements = adventureContext.UserProfile.Achievements.Where(ar => ar.AchievedByGuid == adventureContext.Character.Guid &&  adventureAchievementIds.Contains(ar.Key)).ToList();
            // The command's label is "LOBBY" and it runs CloseScoreScreenCommand.
            CloseScoreScreen = new SimpleBind.EventBinding.Command("LOBBY", CloseScoreScreenCommand);
        }

        public SimpleBind.EventBinding.Command CloseScoreScreen;
        public string CharacterName { get; private set; }
        public string AdventureCompleteText { get; private set; }
        public string CharacterImagePath { get; private set; }
        public bool Completed { get; private set; }
        public bool Failed { get; private set; }
        public bool Insaned { get; private set; }
        public bool Dead { get; private set; }
        public string AthleticismValue { get; private set; }
        public string IntelligenceValue { get; private set; }
        public string AppearanceValue { get; private set; }
        public string SanityValue { get; private set; }
        public string HealthValue { get; private set; }

        public List<AchievementRecord> Achievements { get; private set; }

        /// <summary>
        /// The menu sound is dispatched before navigating, so it starts as the lobby view is
        /// requested.
        /// </summary>
        void CloseScoreScreenCommand()
        {
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.Dispatch("Main_Menu");
            NortaTec.Adventures.Signals.NavigationSignals.SetTopLevelView.Dispatch(TopLevelView.Lobby);
        }
    }
}
