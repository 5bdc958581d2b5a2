using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.ViewModels;
using NortaTec.Core.Services;
using NortaTec.Core.Signals;
using NortaTec.Core.Threading.Interfaces;
using NortaTecAdventures.Tests.Assets;
using UnityEngine;

namespace NortaTecAdventures.Tests.Program
{
    /// <summary>
    /// Starts the program as the Player does (application paths, the scene object with the start
    /// on it, frames run) and runs frames until the lobby is shown and ApplicationInitialized has
    /// fired. The program keeps its state in statics, so each start first clears what an earlier
    /// one left: the scene objects, every signal's listeners, the sound engine singleton and the
    /// provider's entries but the task manager: storage jobs of an earlier start may still be
    /// running on the thread pool and fetch it (without one they would throw there).
    /// Dispose clears them again; the persistent folder stays for a later start.
    /// Nothing in the program puts preview adventures into the persistent Adventures folder (the
    /// lobby lists them from there); with previews set, the sample IP adventures are copied there
    /// first, as a test's own setup.
    /// </summary>
    public sealed class TestProgram : IDisposable
    {
        private static readonly string[] ProgramAssemblies = { "NortaTecCore", "AzureStorageClient", "NortaTecAdventuresData", "NortaTecAdventures", "Assets", "Stubs" };

        private TestProgram(string persistentPath)
        {
            PersistentPath = persistentPath;
        }

        public string PersistentPath { get; }

        public ApplicationStart Start { get; private set; }

        public ApplicationViewModel App
        {
            get { return Start.ApplicationViewModel; }
        }

        public bool Initialized { get; private set; }

        /// <summary>Starts the program on the given persistent folder (a new one when null).</summary>
        public static TestProgram Run(string persistentPath = null, bool previews = false, int timeoutSeconds = 60)
        {
            Reset();
            var program = new TestProgram(persistentPath ?? Path.Combine(Path.GetTempPath(), "nortatec-" + Guid.NewGuid().ToString("N")));
            Application.streamingAssetsPath = StreamingAssetsPath();
            if (previews)
            {
                Directory.CreateDirectory(Path.Combine(program.PersistentPath, "Adventures"));
                foreach (string adventure in Directory.GetFiles(Path.Combine(Application.streamingAssetsPath, "IP_Data", "Cthulhu", "Adventures"), "*.lua"))
                {
                    File.Copy(adventure, Path.Combine(program.PersistentPath, "Adventures", Path.GetFileName(adventure)), true);
                }
            }
            Application.persistentDataPath = program.PersistentPath;
            Application.temporaryCachePath = Path.Combine(program.PersistentPath, "cache");
            ApplicationSignals.ApplicationInitialized.AddListener(() => program.Initialized = true);
            program.Start = new GameObject("Application").AddComponent<ApplicationStart>();
            Frames.RunUntil(() => program.Initialized && program.App != null && program.App.TopLevelView is ChooseAdventureViewModel, timeoutSeconds);
            return program;
        }

        public void Dispose()
        {
            Reset();
        }

        /// <summary>The sample data, 002_Assets/StreamingAssets.</summary>
        public static string StreamingAssetsPath()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "002_Assets", "StreamingAssets");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new DirectoryNotFoundException("002_Assets/StreamingAssets");
        }

        private static void Reset()
        {
            var gameObjects = (IList)typeof(PlayerLoop).GetField("m_gameObjects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            foreach (GameObject gameObject in gameObjects.Cast<GameObject>().ToArray())
            {
                UnityEngine.Object.DestroyImmediate(gameObject);
            }
            var entries = (List<KeyValuePair<Type, object>>)typeof(Provider).GetField("m_entries", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            lock (typeof(Provider).GetField("m_lock", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
            {
                entries.RemoveAll(entry => entry.Key != typeof(ITaskManager));
            }
            typeof(global::Assets.Scripts.SoundEngine).GetField("m_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

            var listenersType = typeof(Signal).Assembly.GetType("NortaTec.Core.Signals.ListenerList");
            foreach (Type type in AppDomain.CurrentDomain.GetAssemblies().Where(a => ProgramAssemblies.Contains(a.GetName().Name)).SelectMany(a => a.GetTypes()))
            {
                if (type.ContainsGenericParameters)
                {
                    continue;
                }
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (field.IsLiteral || field.FieldType.Namespace != typeof(Signal).Namespace || !field.FieldType.Name.StartsWith("Signal"))
                    {
                        continue;
                    }
                    object signal = field.GetValue(null);
                    FieldInfo listeners = signal?.GetType().GetField("m_listeners", BindingFlags.Instance | BindingFlags.NonPublic);
                    listeners?.SetValue(signal, Activator.CreateInstance(listenersType, true));
                }
            }
        }
    }
}
