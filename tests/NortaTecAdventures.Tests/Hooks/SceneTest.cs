using System;
using System.Collections.Generic;
using UnityEngine;

namespace NortaTecAdventures.Tests.Hooks
{
    /// <summary>
    /// A test's scene: a root object for the scripts under test, destroyed afterwards with the
    /// signal listeners its scripts added, and the engine's log while the test runs (warnings and
    /// errors as "Type: message").
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        protected readonly GameObject Scene = new GameObject("Scene");

        protected SceneTest()
        {
            Application.logMessageReceived += Logged;
        }

        public virtual void Dispose()
        {
            Application.logMessageReceived -= Logged;
            foreach (var script in Scene.GetComponentsInChildren<MonoBehaviour>())
            {
                SignalListeners.RemoveAll(script);
            }
            UnityEngine.Object.Destroy(Scene);
            PlayerLoop.RunFrame();
        }

        private void Logged(string message, string stackTrace, LogType type)
        {
            lock (Log)
            {
                Log.Add(type == LogType.Log ? message : type + ": " + message);
            }
        }

        protected GameObject Child(string name, bool active = true)
        {
            var child = new GameObject(name);
            child.SetActive(active);
            child.transform.SetParent(Scene.transform, false);
            return child;
        }
    }
}
