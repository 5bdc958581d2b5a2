/*
 * Checks the sound manager and the logging hooks against recording engine objects. The constructor
 * points the persistent and streaming paths at a fresh temp folder and clears both process-wide
 * instances, so the test's own AddComponent creates them anew. Dispose then undoes the console and
 * trace redirection, the instances and the folder, after the base scene teardown. The sound test
 * dispatches program signals and compares the ordered AkSoundEngine call list, while the logging
 * test reads the captured engine log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Utilities;
using Assets.ViewModels.AudioTest;
using NortaTec.Adventures.Data.AdventureSignals;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Hooks
{
    /// <summary>
    /// The scene's sound and logging hooks on their stand-ins (Wwise, the engine's log), fed by the
    /// program's signals; the analytics are checked where the program pauses and abandons an
    /// adventure (PlayTests).
    /// </summary>
    public class HookTests : SceneTest
    {
        /// <summary>
        /// A new name per test instance (xUnit creates one instance per test), so no two tests read
        /// or write the same persistent files.
        /// </summary>
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "hooks-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Saved so Dispose can put the streaming path back for later tests.
        /// </summary>
        private readonly string m_streamingAssets = Application.streamingAssetsPath;
        /// <summary>
        /// The logging hooks send console output to the log; Dispose sets this writer back so later
        /// tests write to the real console again.
        /// </summary>
        private readonly TextWriter m_console = Console.Out;

        public HookTests()
        {
            // Both paths are set before any script is added, so anything a script loads or writes
            // at startup goes to this test's folder.
            Application.persistentDataPath = m_folder;
            Application.streamingAssetsPath = m_folder;
            // Clearing the instances here makes the first AddComponent in the test create a fresh
            // one instead of reusing one from an earlier test.
            ResetStatic(typeof(SoundEngine), "m_instance");
            ResetStatic(typeof(LoggingHooks), "m_instance");
        }

        public override void Dispose()
        {
            Console.SetOut(m_console);
            // ToList copies the matching listeners first, because removing from Trace.Listeners
            // while enumerating it would change the collection being enumerated.
            foreach (var listener in Trace.Listeners.OfType<DebugTraceListener>().ToList())
            {
                Trace.Listeners.Remove(listener);
            }
            // The base teardown unhooks the scene scripts' listeners, destroys the scene and runs
            // a frame; only after that are the static instances cleared.
            base.Dispose();
            ResetStatic(typeof(SoundEngine), "m_instance");
            ResetStatic(typeof(LoggingHooks), "m_instance");
            Application.streamingAssetsPath = m_streamingAssets;
            Directory.Delete(m_folder, true);
        }

        /// <summary>
        /// Clears a script's process-wide instance (taking its listeners off first), so each test
        /// starts the way the game does.
        /// </summary>
        private static void ResetStatic(Type type, string fieldName)
        {
            // If the field is renamed, field is null and the next line throws, so the change shows
            // up as a failing test.
            var field = type.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Static);
            var instance = field.GetValue(null);
            if (instance != null)
            {
                // The listeners are taken off before the field is cleared; otherwise the static
                // signals would still call into the old instance.
                SignalListeners.RemoveAll(instance);
            }
            field.SetValue(null, null);
        }

        [Fact]
        public void SoundManager_LoadsBanksAndPlaysOnTheSoundSignals_AndTheAudioTestPlaysItsSounds()
        {
            // Cleared first so the assertions below see only what adding the SoundManager did.
            AkSoundEngine.ClearCalls();
            Scene.AddComponent<SoundManager>();
            Assert.Equal(new[] { "LoadBank(Global)" }, AkSoundEngine.Calls.Where(c => c.StartsWith("LoadBank")));
            Assert.Contains("AddBasePath(" + SoundEngine.SoundBankBasePath + ")", AkSoundEngine.Calls);
            Assert.Contains("SetRTPCValue(Bus_Volume_Master, 50)", AkSoundEngine.Calls);

            AkSoundEngine.ClearCalls();
            // The bank is named with its extension here, while the call list records it without
            // one.
            SoundSignals.LoadSoundBanks.Dispatch(new List<string> { "Cthulhu.bnk" });
            SoundSignals.PlayMusic.Dispatch("Harbour");
            SoundSignals.PlaySoundTrigger.Dispatch("Stinger");
            new AudioTestViewModel().States.First(c => c.Name == "Death").Execute();
            // Playing music is recorded as four events: the old music ends, music starts, the
            // named track, then the ambient switch.
            Assert.Equal(new[]
            {
                "LoadBank(Cthulhu)",
                "PostEvent(Music_End)", "PostEvent(Music_Start)", "PostEvent(Harbour)", "PostEvent(Music_Switch_Base_Ambient)",
                "PostTrigger(Stinger)",
                "PostEvent(Death)",
            }, AkSoundEngine.Calls);

            // At the mute threshold the music stops and nothing more is played.
            AkSoundEngine.ClearCalls();
            SoundEngine.Instance.Volume = 0.1f;
            SoundSignals.PlaySoundEffect.Dispatch("Door");
            // The door effect is missing from the list because nothing more is played at this
            // volume, while the volume RTPC is still set to 0.1.
            Assert.Equal(new[] { "PostEvent(Music_End)", "PostEvent(Spinner_End)", "SetRTPCValue(Bus_Volume_Master, 0.1)" }, AkSoundEngine.Calls);
        }

        [Fact]
        public void LoggingHooks_ForwardConsoleAndTraceOutputToTheLog_AndMarkTheVersionOnTheProfileTimer()
        {
            // The scene is inactive while the hooks are added, so EnableProfileTimer is already
            // set when the script's start-up code runs on activation.
            Scene.SetActive(false);
            var hooks = Scene.AddComponent<LoggingHooks>();
            hooks.EnableProfileTimer = true;
            Scene.SetActive(true);

            Console.WriteLine("from the console");
            Trace.WriteLine("from a trace");

            // The profile timer marks the start with the product name and its version text.
            Assert.Contains(Log, l => l.StartsWith("[ProfileTimer]") && l.EndsWith("NortaTec.Adventures Version: Version Not Found"));
            Assert.Contains("from the console", Log);
            Assert.Contains("from a trace", Log);
        }
    }
}
