/*
 * Holds the display state for one achievement's detail page. It is filled by Initialize rather
 * than the constructor, which copies text from the record and its adventure. Initialize treats an
 * AchievedOn of DateTime.MinValue as not yet achieved, giving an empty date and a locked state. It
 * also builds a header whose back command calls the parent container's GoBack, then returns the
 * instance so creation and filling can be chained.
 */
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using System;

namespace Assets.ViewModels.TrophyRoom
{
	public class AchievementDetailViewModel : AbstactNavigationContainer
	{
		public AchievementDetailViewModel()
		{ 
		}

		public String AchievementName { get; private set; }

		public String AchievementDate { get; private set; }

		public String AchievementImagePath { get; private set; }

		public Boolean AchievementLocked { get; private set; }

		public String AchievementDescription { get; private set; }

		public String CharacterName { get; private set; }

		public String AdventureName { get; private set; }

		public String AdventureImagePath { get; private set; }

		public CommonHeaderViewModel Header { get; private set; }

		INavigationContainer m_parent { get; set; }

		public AchievementDetailViewModel Initialize(AchievementRecord data, Adventure adventure, INavigationContainer parent)
		{
			AchievementName = data.Name;
			// DateTime.MinValue marks an achievement not yet earned, so no date is shown for it.
			AchievementDate = data.AchievedOn != DateTime.MinValue ? data.AchievedOn.ToShortDateString() : string.Empty;
			AchievementImagePath = data.ImagePath;
			AchievementDescription = data.Description;
			CharacterName = data.AchievedByName;
			AdventureName = adventure.Name;
			AdventureImagePath = adventure.CoverImage;
			if (data.AchievedOn == DateTime.MinValue)
			{
				this.AchievementLocked = true;
			}


			m_parent = parent;
			// The parent must be non-null, because its GoBack becomes the back command's action.
			Header = new CommonHeaderViewModel
			{
				Title = data.Name + " Information",
				BackCommand = new SimpleBind.EventBinding.Command("Return to Trophy Room", 
					 m_parent.GoBack)
			};

			return this;
		}

		public void Cleanup()
		{
			
		}
	}
}
