using System;
using System.Collections.Generic;
using System.Linq;
using DiceMaster;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Hooks
{
    /// <summary>
    /// The dev scene's test scripts on their stand-ins: the dice scripts log what the dice show,
    /// and the PlayFab store and account scripts list the store and the player's (empty)
    /// inventory after a login; buying answers unpaid.
    /// </summary>
    public class DevSceneScriptTests : IDisposable
    {
        private readonly List<string> m_log = new List<string>();
        private readonly GameObject m_scene = new GameObject("DevScene");

        public DevSceneScriptTests()
        {
            Application.logMessageReceived += Logged;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Logged;
            foreach (var script in m_scene.GetComponents<MonoBehaviour>())
            {
                SignalListeners.RemoveAll(script);
            }
            UnityEngine.Object.Destroy(m_scene);
            PlayerLoop.RunFrame();
        }

        private void Logged(string message, string stackTrace, LogType type)
        {
            m_log.Add(type == LogType.Log ? message : type + ": " + message);
        }

        private GameObject Child(string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(m_scene.transform);
            return child;
        }

        [Fact]
        public void DiceScripts_LogTheShownNumbers()
        {
            var faces = Enumerable.Range(1, 6).Select(i => Child("Face" + i)).ToArray();
            foreach (var face in faces)
            {
                face.AddComponent<PipAnimation>();
            }
            var dice = Child("Dice").AddComponent<Dice>();
            dice.dynamicFaceGos = faces;
            m_scene.AddComponent<TestCustomFaces>().targetDice = dice;
            m_scene.AddComponent<TestDiceRegister>().dice = new[] { dice };
            var spawner = m_scene.AddComponent<Spawner>();
            m_scene.AddComponent<TestSpawnRegister>();
            m_scene.AddComponent<TestDiceSpawner>().spawner = spawner;
            PlayerLoop.RunFrame();

            var shown = m_log.Single(l => l.StartsWith("Got "));
            Assert.Equal("Total: " + shown.Substring(4), m_log.Last());

            // The key press the spawner script waits for: the new die's number is logged too.
            spawner.Trigger();
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(2, m_log.Count(l => l.StartsWith("Got ")));
            Assert.DoesNotContain(m_log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
        }

        [Fact]
        public void PlayFabScripts_ListTheStoreAfterALogin_AndAPurchaseAnswersUnpaid()
        {
            var store = m_scene.AddComponent<PlayFabStoreTest>();
            m_scene.AddComponent<PlayFabUserAccountTest>();
            PlayerLoop.RunFrame();
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "dev-scene" }, r => { }, e => { });
            PlayFabSignals.LoginComplete.Dispatch();

            var adventure = store.Adventures.Single();
            Assert.Equal("main_store_harbour", adventure.Id);
            Assert.Equal(150, adventure.CurrencySecondaryCost);
            Assert.Equal("Cthulhu", adventure.IpId);
            Assert.False(adventure.PlayerOwned);
            Assert.Equal(0, PlayFabSessionData.Tickets);

            adventure.PurchaseWithCurrencySecondary();
            Assert.False(adventure.PlayerOwned);
            Assert.StartsWith("Error: PlayFab purchase failed", m_log.Last());
        }
    }
}
