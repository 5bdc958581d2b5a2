/*
 * Tests the lobby's shared adventures. A player adventure is published to the storage emulator
 * through SharedAdventuresManager, and the lobby is checked to leave it out before a login and to
 * list it as shared and player-owned after one. AdventurePlayer then plays it as the player does,
 * by its details' play button, and frames run until each asynchronous step has landed. Exceptions
 * logged during play are collected and must stay empty through the later cache check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Assets.ViewModels;
using Assets.ViewModels.AdventureRunner;
using AzureStorageClient.Shared;
using NortaTec.Adventures.Data.CloudDataManagement;
using NortaTec.Adventures.Data.CloudDataManagement.Models;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Play;
using NortaTecAdventures.Tests.Program;
using UnityEngine;
using Xunit;

namespace NortaTecAdventures.Tests.Assets
{
    /// <summary>
    /// The lobby's shared adventures (ChooseAdventureViewModel.LoadSharedAdventures), published to
    /// the storage emulator through the program's own SharedAdventuresManager.
    /// </summary>
    public class SharedAdventuresLobbyTests
    {
        /// <summary>
        /// Then played as the player does: its details' play button with the selected character
        /// downloads it and starts it in its start room.
        /// </summary>
        [Fact]
        public void SharedAdventurePublishedToStorage_IsListedInTheLobbyAtTheNextLoginAndPlayed()
        {
            // TestProgram.Run starts the program; the using block disposes it however the test
            // ends.
            using (var program = TestProgram.Run())
            {
                var play = new AdventurePlayer(program);
                var lobby = play.Lobby;
                var index = new PlayerAdventureIndex { Name = "The Drowned Chapel", IpId = "Cthulhu", AdventureId = "innsmouth", Author = "A player", CoverImage = "ip:Cover.png", FileExtention = "lua" };
                // A fresh id in each run makes every lookup by StoreItemId match only this run's
                // adventure, even if the emulator keeps earlier uploads.
                index.Id = Guid.NewGuid().ToString("N");
                // A player's adventure has its own id, which the IP's asset cache never holds.
                var lua = File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "IP_Data", "Cthulhu", "Adventures", "innsmouth.lua")).Replace("\tId=\"innsmouth\"", "\tId=\"" + index.Id + "\"");
                CallbackResponse<PlayerAdventureIndex> published = null;
                // The uploaded script is the IP's innsmouth.lua with its tab-indented Id line
                // changed to the new id; if that exact text is missing, Replace leaves the script
                // as it is.
                Provider.Get<SharedAdventuresManager>().InsertPlayerAdventure(index, Encoding.UTF8.GetBytes(lua), r => published = r);
                // Publishing goes through the emulator, so the wait is 120 seconds rather than the
                // default 30.
                Frames.RunUntil(() => published != null, 120);
                Assert.Equal(CallBackResult.Success, published.Status);
                // The lobby loaded before the upload, so the adventure is not listed yet.
                Assert.DoesNotContain(lobby.AdventureCatalogs, t => t.Data.StoreItemId == index.Id);

                var login = Provider.Get<ILoginManager>();
                var email = Guid.NewGuid().ToString("N") + "@example.com";
                // A new account with a unique email each run; its result callback is ignored, and
                // the login below must succeed.
                login.AddUsernameAndPassword(r => { }, "sharer", "secret1", email);
                login.LoginWithEmail(r => Assert.True(r.Success), email, "secret1");
                // The catalog is reloaded after the login, and the new adventure appears in it.
                Frames.RunUntil(() => lobby.AdventureCatalogs.Any(t => t.Data.StoreItemId == index.Id), 120);

                // Single also fails if the adventure were listed twice.
                var listed = lobby.AdventureCatalogs.Single(t => t.Data.StoreItemId == index.Id).Data;
                Assert.True(listed.IsShared);
                Assert.True(listed.PlayerOwned);
                Assert.Equal("The Drowned Chapel", listed.Title);

                // Play below relies on this character being selected.
                Assert.Equal("Eleanor Pike", lobby.SelectedCharacter?.Name);
                var exceptions = new List<string>();
                // Only Exception-level messages are kept, under a lock so that concurrent log
                // calls cannot corrupt the list.
                Application.LogCallback logged = (text, stack, type) => { if (type == LogType.Exception) lock (exceptions) exceptions.Add(text); };
                Application.logMessageReceived += logged;
                try
                {
                    // With the selected character, the play command downloads the adventure and
                    // starts it.
                    play.Details(index.Id).PlayCommand.Execute();
                    Frames.RunUntil(() => program.App.TopLevelView is AdventureViewModel, 60);
                    // The description and choices come from the start room of the uploaded script.
                    Assert.Equal("Fog rolls over the rotting piers of Innsmouth.", play.Room.Description);
                    Assert.Equal(new[] { "Search the docks", "Enter the warehouse" }, play.Choices);

                    // The update check afterwards finds no copy in the IP's cache and keeps the started adventure.
                    CachedAssetInfo script = null;
                    // The IP's cache never holds the new id, so the update check ends with that
                    // asset in Error; the wait ends there, and the adventure already started is
                    // kept.
                    Frames.RunUntil(() => Provider.Get<IAssetCache>().GetOrAddIpIndex("Cthulhu").TryGetAsset(index.Id + ".lua", out script) && script.Status == CacheAssetStatus.Error, 60);
                    Assert.Empty(exceptions);
                }
                finally
                {
                    // Runs in finally because logMessageReceived is a static event; otherwise a
                    // failed test would leave the handler collecting messages from later tests.
                    Application.logMessageReceived -= logged;
                }
            }
        }
    }
}
