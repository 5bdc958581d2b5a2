/*
 * Groups three settings and forwards a change in any of them to a single ChangedAction. Initialize
 * fills each null setting with defaults (all off, volume 50.0) and then wires every setting's
 * ChangedAction to ChangedHandler. Those handlers are marked IgnoreDataMember, so they must be
 * wired through Initialize before any change propagates.
 */
using System;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Settings
{
    public class UserSettings
    {
        [IgnoreDataMember]
        public Action ChangedAction { get; set; }

        public BackgroundMusicSetting BackgroundMusic { get; set; }

        public EditorSetting Editor { get; set; }

        public DownloadWifiOnlySetting DownloadWifiOnly { get; set; }

        public void Initialize()
        {
            if (BackgroundMusic == null)
                BackgroundMusic = new BackgroundMusicSetting
                {
                    IsOn = false,
                    Volume = 50.0f,
                };

            if (Editor == null)
                Editor = new EditorSetting
                {
                    IsOn = false,
                };

            if (DownloadWifiOnly == null)
                DownloadWifiOnly = new DownloadWifiOnlySetting
                {
                    IsOn = false,
                };

            // Wiring comes after the defaults are created. Setting Volume to 50 in the initializer
            // calls OnChanged while ChangedAction is still null, so nothing is raised; calling
            // Initialize again just reassigns the same handler.
            BackgroundMusic.ChangedAction = ChangedHandler;
            Editor.ChangedAction = ChangedHandler;
            DownloadWifiOnly.ChangedAction = ChangedHandler;
        }

        private void ChangedHandler()
        {
            if (ChangedAction != null)
                ChangedAction();
        }
    }
}
