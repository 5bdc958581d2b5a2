using System;
using Assets.ViewModels.Common;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.Settings
{
	/// <summary>
	/// The advanced settings screen. Its back command returns to the screen that opened it.
	/// </summary>
	public class AdvancedSettingsViewModel
	{
		public AdvancedSettingsViewModel(Action backAction)
		{
			Header = new CommonHeaderViewModel
			{
				Title = "Advanced Settings",
				BackCommand = new Command("Back to Settings", backAction)
			};
		}

		public CommonHeaderViewModel Header { get; private set; }
	}
}
