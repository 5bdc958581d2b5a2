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
    /// inventory after a login.
    /// </summary>
    public class DevSceneScriptTests : SceneTest
    {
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
            Scene.AddComponent<TestCustomFaces>().targetDice = dice;
            Scene.AddComponent<TestDiceRegister>().dice = new[] { dice };
            var spawner = Scene.AddComponent<Spawner>();
            Scene.AddComponent<TestSpawnRegister>();
            Scene.AddComponent<TestDiceSpawner>().spawner = spawner;
            PlayerLoop.RunFrame();

            var shown = Log.Single(l => l.StartsWith("Got "));
            Assert.Equal("Total: " + shown.Substring(4), Log.Last());

            // The key press the spawner script waits for: the new die's number is logged too.
            spawner.Trigger();
            PlayerLoop.RunFrame();
            PlayerLoop.RunFrame();
            Assert.Equal(2, Log.Count(l => l.StartsWith("Got ")));
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception") || l.StartsWith("Error"));
        }

        [Fact]
        public void PlayFabScripts_ListTheStoreAfterALogin()
        {
            var store = Scene.AddComponent<PlayFabStoreTest>();
            Scene.AddComponent<PlayFabUserAccountTest>();
            PlayerLoop.RunFrame();
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest { CustomId = "dev-scene" }, r => { }, e => { });
            PlayFabSignals.LoginComplete.Dispatch();

            var adventure = store.Adventures.Single();
            Assert.Equal("main_store_harbour", adventure.Id);
            Assert.Equal(150, adventure.CurrencySecondaryCost);
            Assert.Equal("Cthulhu", adventure.IpId);
            Assert.False(adventure.PlayerOwned);
            Assert.Equal(0, PlayFabSessionData.Tickets);
        }
    }
}
