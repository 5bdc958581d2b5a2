/*
 * Connects game signals to the Wwise sound engine (AkSoundEngine) through one lazily created
 * instance. Initialize must run first: it stores the emitter GameObject, loads the Global bank,
 * subscribes handlers to settings, sound, room, combat and adventure signals, and restores the
 * saved master volume. Music changes go through PlayMusicHandler, which posts an end cue, a start
 * cue, the music event and a switch cue, all through PlaySoundEffectHandler. That shared path
 * checks the mute flag and records the last music event and audio state, so raising the volume
 * from muted can replay them.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using NortaTec.Adventures.Data;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Settings;
using NortaTec.Adventures.Signals;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Adventures.Systems.Combat;
using NortaTec.Adventures.Systems.Combat.Interfaces;
using UnityEngine;

namespace Assets.Scripts
{
    public class SoundEngine
    {
        public const string MasterVolumeKey = "MasterVolume";
        /// <summary>
        /// Volumes at or below this count as muted; the checks use a strict greater-than, so
        /// exactly 0.1 is muted.
        /// </summary>
        public const float VolumeMutedThreshold = 0.1f;
        /// <summary>
        /// Master volume until Initialize restores the saved value; the RTPC and prefs are only
        /// written through the Volume setter.
        /// </summary>
        private float m_volume = 0.5f;
        private float m_sfxVolume;
        private float m_musicVolume;
        private float m_voiceVolume;
        private GameObject m_akGameObject;
        private bool m_initialized;
        private bool m_musicSystemStarted;
        /// <summary>
        /// While set, PlaySoundEffectHandler and PlaySoundTriggerHandler post nothing, including
        /// stop cues.
        /// </summary>
        private bool m_muted;
        /// <summary>
        /// Gates CurrentRoomChangedHandler; set on adventure start or resume, cleared on pause,
        /// completion or abandon.
        /// </summary>
        private bool m_adventureRunning;
        /// <summary>
        /// Last posted event that is not a music control cue; replayed with currentAudioState when
        /// the volume rises above the threshold.
        /// </summary>
        private string currentSoundEvent;
        private string currentAudioState;

        private static SoundEngine m_instance;

        private SoundEngine()
        {

        }

        public static SoundEngine Instance
        {
            // Created on first access; the constructor is private, so outside code gets the
            // instance only here.
            get { return m_instance ?? (m_instance = new SoundEngine()); }
        }

        public static string SoundBankBasePath
        {
            // Always the Android subfolder under streaming assets, whatever platform runs the
            // game.
            get { return Path.Combine(Application.streamingAssetsPath, "Audio/GeneratedSoundBanks/Android"); }
        }

        public float Volume
        {
            get { return m_volume; }
            set
            {
                m_volume = value;

                // Unmuting must come before PlayMusicHandler because muted calls are dropped; if
                // no music was recorded yet, only Music_End and Music_Start get posted.
                if (m_volume > VolumeMutedThreshold)
                {
                    m_muted = false;
                    PlayMusicHandler(currentSoundEvent, currentAudioState);
                }
                else
                {
                    // SilentSound runs while m_muted is still false; setting the flag first would
                    // drop the stop cues and leave music playing.
                    SilentSound();

                    m_muted = true;
                }

                Debug.Log("Volume updated to: " + m_volume + " m_muted = " + m_muted);

                AkSoundEngine.SetRTPCValue("Bus_Volume_Master", m_volume);

                // Saved under MasterVolumeKey so Initialize can restore it on the next launch.
                PlayerPrefs.SetFloat(MasterVolumeKey, m_volume);
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Unlike Volume, the bus volumes are neither saved nor checked against the mute threshold.
        /// </summary>
        public float SfxVolume
        {
            get { return m_sfxVolume; }
            set
            {
                m_sfxVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_SFX", m_sfxVolume);
            }
        }

        public float MusicVolume
        {
            get { return m_musicVolume; }
            set
            {
                m_musicVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_MUS", m_musicVolume);
            }
        }

        public float VoiceVolume
        {
            get { return m_voiceVolume; }
            set
            {
                m_voiceVolume = value;
                AkSoundEngine.SetRTPCValue("Bus_Volume_VOX", m_voiceVolume);
            }
        }

        /// <summary>
        /// Replaces the emitter object on every call, but the bank load, signal subscriptions,
        /// volume restore and base path run only once, so handlers are not registered twice.
        /// </summary>
        public void Initialize(GameObject akGameObject)
        {
            // Assigned before the Volume setter below, which may post events on this object.
            m_akGameObject = akGameObject;

            if (!m_initialized)
            {
                m_initialized = true;

                LoadSoundBank("Global");
                RegisterSignals();

                // Falls back to 50 when nothing is saved; going through the setter also sets the
                // RTPC and the mute state and saves the value again.
                Volume = PlayerPrefs.GetFloat(MasterVolumeKey, 50);
                if (m_volume > VolumeMutedThreshold)
                {
                    m_muted = false;
                }
                else
                {
                    m_muted = true;
                }

                EnsureSoundBankBasePath();

                // put sound banks load into base path directory
                Debug.LogFormat("Sound Bank adding path: {0}", SoundBankBasePath);
                AkSoundEngine.AddBasePath(SoundBankBasePath);
            }
        }

        /// <summary>
        /// Does nothing when the directory already exists.
        /// </summary>
        private void EnsureSoundBankBasePath()
        {
            Debug.LogWarning("SoundBank Path: " + SoundBankBasePath);

            // A path inside a packed archive (Android's jar:file://) is read by the sound engine
            // and cannot be created.
            if (!SoundBankBasePath.Contains("://") && !Directory.Exists(SoundBankBasePath))
            {
                Directory.CreateDirectory(SoundBankBasePath);
            }
        }

        /// <summary>
        /// Resume reuses the start handler and pause reuses the completion handler, so a paused
        /// adventure stops following room changes.
        /// </summary>
        private void RegisterSignals()
        {
            SettingsSignals.SettingChanged.AddListener(SettingChangedHandler);

            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlayMusic.AddListener(PlayMusicHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundEffect.AddListener(PlaySoundEffectHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.PlaySoundTrigger.AddListener(PlaySoundTriggerHandler);
            NortaTec.Adventures.Data.AdventureSignals.SoundSignals.LoadSoundBanks.AddListener(LoadSoundBanksHandler);

            NortaTec.Adventures.Signals.AdventureSignals.CurrentRoomChanged.AddListener(
                CurrentRoomChangedHandler);

            CombatSignals.BeginCombat.AddListener(BeginCombatHandler);
            CombatSignals.CombatComplete.AddListener(CombatCompleteHandler);

            NortaTec.Adventures.Signals.AdventureSignals.AdventureStarted.AddListener(AdventureStartedHandler);
            NortaTec.Adventures.Signals.AdventureSignals.AdventureResumed.AddListener(AdventureStartedHandler);
            NortaTec.Adventures.Signals.AdventureSignals.AdventureAbandoned.AddListener(AdventureAbandoneHandler);

            NortaTec.Adventures.Signals.AdventureSignals.AdventurePaused.AddListener(AdventureCompletedHandler);
            NortaTec.Adventures.Signals.AdventureSignals.AdventureComplete.AddListener(AdventureCompletedHandler);
        }

        /// <summary>
        /// Stops music and spinner before clearing the flag; completion and pause only clear the
        /// flag and leave the current music playing.
        /// </summary>
        private void AdventureAbandoneHandler(IAdventureContext context)
        {

            SilentSound();

            m_adventureRunning = false;
        }

        private void AdventureCompletedHandler(IAdventureContext context)
        {
            m_adventureRunning = false;
        }

        private void AdventureStartedHandler(IAdventureContext context)
        {
            // SoundStateKey, which CurrentRoomChangedHandler overwrites with each room's sound
            // key, becomes the "Adventure" state when it is non-empty.
            var adventureStateKey = context.Adventure.SoundStateKey;
            if (!string.IsNullOrEmpty(adventureStateKey))
            {
                Debug.Log("Setting Adventure State: " + adventureStateKey);
                AkSoundEngine.SetState("Adventure", adventureStateKey);
            }

            // Must be set before CurrentRoomChangedHandler is called, since that handler returns
            // early while no adventure is running.
            m_adventureRunning = true;

            if (context.CurrentRoom != null)
            {
                if (string.IsNullOrEmpty(context.CurrentRoom.SoundKey))
                {
                    // no music to set
                }

                CurrentRoomChangedHandler(context);
            }
        }



        private void LoadSoundBanksHandler(List<string> soundBanks)
        {
            if (soundBanks != null)
            {
                foreach (var soundBank in soundBanks)
                {
                    // Strips folder and extension, so "Banks/Forest.bnk" loads the bank "Forest";
                    // a null list is ignored and LoadSoundBank skips empty names.
                    var name = Path.GetFileNameWithoutExtension(soundBank);
                    LoadSoundBank(name);
                }
            }
        }

        private void LoadSoundBank(string soundBankName)
        {
            if (!string.IsNullOrEmpty(soundBankName))
            {
                Debug.Log("Loading Sound Bank: " + soundBankName);
                AkBankManager.LoadBank(soundBankName, false, false);
            }
        }

        /// <summary>
        /// Ends combat music and spinner, then resumes the adventure's SoundStateKey as ambient
        /// music, which after a room change is that room's key; the one-argument overload skips
        /// this when muted or the key is empty.
        /// </summary>
        private void CombatCompleteHandler(CombatContext combat)
        {
            PlaySoundEffectHandler("Music_End");
            PlaySoundEffectHandler("Spinner_End");

            PlayMusicHandler(combat.AdventureContext.Adventure.SoundStateKey);
        }

        private void BeginCombatHandler(CombatContext combat, ICombatSystem combatSystem)
        {
            PlayMusicHandler(combat.AdventureContext.CurrentRoom.SoundKey, "combat");
        }

        private void CurrentRoomChangedHandler(IAdventureContext adventure)
        {
            if (!m_adventureRunning)
            {
                return; // ignore room changed when adventure not running
            }

            if (adventure.CurrentRoom != null && !string.IsNullOrEmpty(adventure.CurrentRoom.SoundKey))
            {
                // Records the room key on the adventure so combat completion and later starts
                // return to it; rooms with no sound key leave the current music playing.
                adventure.Adventure.SoundStateKey = adventure.CurrentRoom.SoundKey;

                PlayMusicHandler(adventure.CurrentRoom.SoundKey, "ambient");
            }
        }

        private void PlaySoundEffectHandler(string sound)
        {
            Debug.Log("Post Sound Event: " + sound);

            // Main_Menu and Play_dice_2_auto_roll are only logged, never posted, and nothing posts
            // while muted.
            if (!string.IsNullOrEmpty(sound) && sound != "Main_Menu" && sound != "Play_dice_2_auto_roll" && !m_muted)
            {
                // Control cues pass through without replacing currentSoundEvent, so unmuting
                // replays the last real music or sound event rather than a cue.
                if (sound != "Music_End" && sound != "Spinner_End" && sound != "Music_Start" && sound != "Music_Switch_Base_Ambient" && sound != "Music_Switch_Base_Combat" && sound != "Music_Switch_Base_SkillCheck")
                {
                    currentSoundEvent = sound;
                }

                AkSoundEngine.PostEvent(sound, m_akGameObject);
            }
        }

        private void PlaySoundTriggerHandler(string trigger)
        {
            if (!string.IsNullOrEmpty(trigger) && !m_muted)
            {
                // Triggers go to the same emitter object as events and are dropped while muted.
                AkSoundEngine.PostTrigger(trigger, m_akGameObject);
            }
        }

        private void SettingChangedHandler(UserSettings userSettings)
        {
            // Skipping equal values avoids replaying music and rewriting prefs when some other
            // setting changed.
            if (m_volume != userSettings.BackgroundMusic.Volume)
            {
                Volume = userSettings.BackgroundMusic.Volume;
            }

            Debug.Log("Volume = " + Volume + " m_muted=" + m_muted);
        }

        private void PlayMusicHandler(string sound)
        {
            if (!string.IsNullOrEmpty(sound) && !m_muted)
            {
                PlayMusicHandler(sound, "ambient");
            }
        }

        /// <summary>
        /// For example, ("Room_A", "combat") posts Music_End, Music_Start, Room_A and
        /// Music_Switch_Base_Combat, leaving currentSoundEvent "Room_A" and currentAudioState
        /// "combat".
        /// </summary>
        private void PlayMusicHandler(string sound, string audioState)
        {
            PlaySoundEffectHandler("Music_End");
            // "None" stops the music and posts nothing more; currentAudioState keeps its previous
            // value.
            if (audioState == "None")
            {
                return;
            }

            PlaySoundEffectHandler("Music_Start");

            PlaySoundEffectHandler(sound);

            // Matching is case sensitive; any other state, including null, posts no switch cue and
            // leaves currentAudioState unchanged.
            switch (audioState)
            {
                case "ambient":
                    currentAudioState = "ambient";
                    PlaySoundEffectHandler("Music_Switch_Base_Ambient");
                    break;
                case "combat":
                    currentAudioState = "combat";
                    PlaySoundEffectHandler("Music_Switch_Base_Combat");
                    break;
                case "skill_Check":
                    currentAudioState = "skill_Check";
                    PlaySoundEffectHandler("Music_Switch_Base_SkillCheck");
                    break;
            }
        }

        /// <summary>
        /// Posts nothing when already muted, because PlaySoundEffectHandler drops every event while
        /// m_muted is set.
        /// </summary>
        private void SilentSound()
        {
            PlaySoundEffectHandler("Music_End");
            PlaySoundEffectHandler("Spinner_End");
        }

        /// <summary>
        /// Must be run by a MonoBehaviour's StartCoroutine; WaitForSeconds waits in scaled time,
        /// and then the sound goes through the same filters as any effect.
        /// </summary>
        public IEnumerator PlayDelayedSound(string sound, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlaySoundEffectHandler(sound);
        }
    }
}
