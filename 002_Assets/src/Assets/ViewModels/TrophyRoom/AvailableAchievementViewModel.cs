/*
 * Represents one selectable row in an adventure's achievement list; the base class is given the
 * record and the selection callback. An achievement whose AchievedOn is DateTime.MinValue shows
 * "Not Found" as its date and no image, and is marked locked. ShowDetail builds the detail view on
 * its first call, reuses it afterward and pushes it onto the given container with GoForward.
 */
using System;
using Assets.ViewModels.CharacterCreation;
using NortaTec.Adventures.Data.AdventureModels;
using System.Collections.ObjectModel;
using Assets.ViewModels.Interfaces;

namespace Assets.ViewModels.TrophyRoom
{
	public class AvailableAchievementViewModel : SelectableViewModel<AchievementRecord>
	{
		AchievementDetailViewModel m_detailsViewModel;
		AchievementRecord achievement;
		Adventure m_adventure;

		public AvailableAchievementViewModel(AchievementRecord data, Action<SelectableViewModel<AchievementRecord>> onSelectedAction, Adventure adventure) : base(data, onSelectedAction)
		{
			this.m_adventure = adventure;
			achievement = data;
			AchievementName = data.Name;
			AchievementDate = data.AchievedOn != DateTime.MinValue ? data.AchievedOn.ToShortDateString() : "Not Found";
			// Unearned achievements get an empty image path, so their picture stays hidden in the
			// list.
			AchievementImagePath = data.AchievedOn != DateTime.MinValue ? data.ImagePath : string.Empty;

			if (data.AchievedOn == DateTime.MinValue)
			{
				this.AchievementLocked = true;
			}
		}

		public String AchievementName { get; private set; }

		public String AchievementDate { get; private set; }

		public String AchievementImagePath { get; private set; }

		public Boolean AchievementLocked { get; private set; }

		public ObservableCollection<AchievementDetailViewModel> AvailableAchievements { get; private set; }

		public void ShowDetail(INavigationContainer parent)
		{
			// Built only on the first call, so the parent passed then is the one its back command
			// keeps using on later calls.
			if(m_detailsViewModel == null)
			{
				m_detailsViewModel = new AchievementDetailViewModel();
				m_detailsViewModel.Initialize(achievement, m_adventure, parent);
			}

			parent.GoForward(m_detailsViewModel);
		}
	}
}
