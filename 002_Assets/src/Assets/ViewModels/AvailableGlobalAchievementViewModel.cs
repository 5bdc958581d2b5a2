/*
 * Wraps one global achievement record, an adventure with its achievements, for display and turns
 * each achievement into a selectable item. A small Adventure built from the record's name, cover
 * image and id is passed to every item, which uses it when it builds its detail view. Selecting an
 * item clears the selection on all items, marks the chosen one and has it open its detail through
 * the parent navigation container.
 */
using System;
using System.Linq;
using Assets.ViewModels.CharacterCreation;
using Assets.ViewModels.TrophyRoom;
using NortaTec.Adventures.Data.AdventureModels;
using System.Collections.Generic;
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels
{
    public class AvailableGlobalAchievementViewModel
    {
        INavigationContainer m_parent;

        public AvailableGlobalAchievementViewModel(GlobalAchievementRecord data, INavigationContainer parent)
        {
            // Only name, cover image and id are filled in, and the same instance is shared by
            // every item built below.
            Adventure adventure = new Adventure();
            adventure.Name = data.adventureName;
            adventure.CoverImage = data.adventureImagePath;
            adventure.Id = data.adventureId;
            
            m_parent = parent;
            AdventureName = data.adventureName;
            AdventureImagePath = data.adventureImagePath;

            AvailableAchievements = data.Achievements.Select(a => new AvailableAchievementViewModel(a, OnAchievementSelected, adventure)).ToList();
        }

		public String AdventureName { get; private set; }

		public String AdventureImagePath { get; private set; }

        public List<AvailableAchievementViewModel> AvailableAchievements { get; private set; }

        void OnAchievementSelected(SelectableViewModel<AchievementRecord> selectable)
        {
            // Clearing every item first keeps at most one item selected; a null selection only
            // clears.
            foreach (var item in AvailableAchievements)
            {
                item.IsSelected = false;
            }

            if (selectable != null)
            {
                selectable.IsSelected = true;
                ((AvailableAchievementViewModel)selectable).ShowDetail(m_parent);
            }
        }
    }
}
