/*
 * Builds the trophy room list of achievements, grouped by adventure, for one character. The
 * character is either passed in or found by matching the current user's CurrentCharacterGuid among
 * the character manager's characters. Records come from
 * IAchievementSystem.GetAllAchievementByCharacter, and each is wrapped in an
 * AvailableGlobalAchievementViewModel whose items open their details through the container handed
 * to it. The constructors differ in header text, back target, and which container the detail views
 * are pushed onto.
 */
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using Assets.ViewModels.TrophyRoom;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Systems.Achievements;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Assets.ViewModels
{
    /// <summary>
    /// Trophy room list. Each constructor fills different state: the character and adventure
    /// constructors build the achievement list straight away.
    /// </summary>
    public class TrophyRoomViewModel : AbstactNavigationContainer
    {
        /// <summary>
        /// A null or empty id means no adventure filter; only the adventure constructor sets it.
        /// </summary>
        private String m_adventureId;
        /// <summary>
        /// Set only by the character constructor, whose items navigate through this caller-supplied
        /// container.
        /// </summary>
        INavigationContainer m_parent;

        /// <summary>
        /// Filters by adventure (all adventures when the id is empty), for the current user's
        /// selected character. An empty title reads as "All Trophies".
        /// </summary>
        public TrophyRoomViewModel(String adventureId, String adventureTitle, INavigationContainer parent)
        {
            User = Provider.Get<IUserSystem>().CurrentUserProfile;

            Header = new CommonHeaderViewModel
            {
                Title = (String.IsNullOrEmpty(adventureTitle) ? "All" : adventureTitle) + " Trophies",
                BackCommand = new SimpleBind.EventBinding.Command("Back to Adventure Details",
                    parent.GoBack
                )
            };
            m_adventureId = adventureId;
            // FirstOrDefault yields null when no character has the user's current guid.
            SelectedCharacter = Provider.Get<ICharacterManager>().Characters.Where(t => t.Guid == User.CurrentCharacterGuid).FirstOrDefault();
            // Must run after m_adventureId and SelectedCharacter are set, since the filter and the
            // lookup read both.
            GetGlobalAchievements();
        }

        public TrophyRoomViewModel(NortaTec.Adventures.Data.AdventureModels.Character character, INavigationContainer parent)
        {
            m_parent = parent;
            User = Provider.Get<IUserSystem>().CurrentUserProfile;
            SelectedCharacter = character;

            Header = new CommonHeaderViewModel
            {
				Title = SelectedCharacter.Name + " Clues",
                BackCommand = new SimpleBind.EventBinding.Command("Return to Character Detail",
                    parent.GoBack
                )
            };
            // Items get m_parent, so detail views are pushed onto the caller's container rather
            // than onto this room.
            AvailableGlobalAchievements = new ObservableCollection<AvailableGlobalAchievementViewModel>(
                Provider.Get<IAchievementSystem>().GetAllAchievementByCharacter(character).Select(t =>
                {
                    return new AvailableGlobalAchievementViewModel(t, m_parent);
                })
            );
        }

        public TrophyRoomViewModel(Action backAction, String backLabel)
        {
            User = Provider.Get<IUserSystem>().CurrentUserProfile;
            SelectedCharacter = Provider.Get<ICharacterManager>().Characters.Where(t => t.Guid == User.CurrentCharacterGuid).FirstOrDefault();
            Header = new CommonHeaderViewModel
            {
				Title = SelectedCharacter.Name + " Clues",
                BackCommand = new SimpleBind.EventBinding.Command(backLabel, backAction)
            };
        }

        public CommonHeaderViewModel Header { get; private set; }
        public List<GlobalAchievementRecord> Achievements { get; private set; }
        public ObservableCollection<AvailableGlobalAchievementViewModel> AvailableGlobalAchievements { get; private set; }
        public UserProfile User { get; set; }
        public NortaTec.Adventures.Data.AdventureModels.Character SelectedCharacter { get; set; }

        public void GetGlobalAchievements()
        {
            AvailableGlobalAchievements = new ObservableCollection<AvailableGlobalAchievementViewModel>(
                Provider.Get<IAchievementSystem>().GetAllAchievementByCharacter(SelectedCharacter).Where(t => String.IsNullOrEmpty(m_adventureId) || t.adventureId == m_adventureId).Select(t =>
                {
                    // Passing this makes detail views go forward within this trophy room's own
                    // navigation.
                    return new AvailableGlobalAchievementViewModel(t, this);
                })
            );
        }
    }
}
