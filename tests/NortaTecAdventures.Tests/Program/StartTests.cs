/*
 * Runs the program twice on one persistent folder. The first start, with preview adventures copied
 * in, must reach the lobby, write the Cthulhu IP configuration and every default character file,
 * and let the shared storage containers and tables appear. The second start, with the IP data URL
 * pointed at a loopback address, must reach the lobby again from what the first start left on
 * disk. AssertInLobby holds the checks both starts share.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Assets.Scripts.Interfaces;
using Assets.ViewModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Core.Services;
using NortaTecAdventures.Tests.Assets;
using Xunit;

namespace NortaTecAdventures.Tests.Program
{
    public class StartTests
    {
        [Fact]
        public void Start_ReachesTheLobby_AndASecondStartWorksFromTheLocalCache()
        {
            // Declared outside the first using so the second start can reuse the same folder after
            // the first program is disposed.
            string persistent;
            using (var program = TestProgram.Run(previews: true))
            {
                persistent = program.PersistentPath;
                AssertInLobby(program);
                Assert.True(File.Exists(Path.Combine(persistent, "IP_Data", "Cthulhu", "Metadata", "IpConfiguration.lua")));
                // Every file under the streaming DefaultCharacters folder must have a same-named
                // copy in the persistent Characters folder. The source path is the assertion
                // message, so a failure names the missing file.
                foreach (string character in Directory.GetFiles(Path.Combine(UnityEngine.Application.streamingAssetsPath, "IP_Data", "Cthulhu", "DefaultCharacters")))
                {
                    Assert.True(File.Exists(Path.Combine(persistent, "Characters", Path.GetFileName(character))), character);
                }

                // The storage is provisioned by thread-pool jobs started at login, beside the rest.
                Frames.RunUntil(SharedAdventureStorageExists);
            }

            // Saved so the finally block can restore it. If the variable was unset this is null,
            // and setting null removes the variable again.
            string ipData = Environment.GetEnvironmentVariable("NORTATEC_IPDATA_URL");
            // With the IP data source unreachable, the second start can reach the lobby only from
            // files the first start wrote.
            Environment.SetEnvironmentVariable("NORTATEC_IPDATA_URL", "http://127.0.0.1:9/");
            try
            {
                using (var program = TestProgram.Run(persistent))
                {
                    AssertInLobby(program);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("NORTATEC_IPDATA_URL", ipData);
            }
        }

        private static void AssertInLobby(TestProgram program)
        {
            Assert.True(program.Initialized);
            var lobby = Assert.IsType<ChooseAdventureViewModel>(program.App.TopLevelView);
            Assert.False(lobby.IsDoingInitialLoad);
            // Ids of every catalog row, previews included, so each store adventure can be checked
            // for a row.
            var listed = lobby.AdventureCatalogs.Select(t => t.Data.StoreItemId).ToList();
            // Only preview rows are compared, sorted, so the lobby's order does not matter; the
            // set must be exactly these two ids.
            Assert.Equal(new[] { "innsmouth", "miskatonic" }, lobby.AdventureCatalogs.Where(t => t.Data.IsPreview).Select(t => t.Data.StoreItemId).OrderBy(id => id));
            Assert.NotEmpty(Provider.Get<IStoreManager>().Adventures);
            Assert.All(Provider.Get<IStoreManager>().Adventures, item => Assert.Contains(item.StoreItemId, listed));
            Assert.NotEmpty(Provider.Get<ICharacterManager>().Characters);
        }

        private static bool SharedAdventureStorageExists()
        {
            // Leading '?' characters are stripped so the token can follow the "&" in each query
            // string.
            string sas = PlayFabSessionData.TitleData["CreatorStorageToken"].TrimStart('?');
            using (var http = new HttpClient())
            {
                http.DefaultRequestHeaders.Add("Accept", "application/json;odata=nometadata");
                // All stops at the first failing request and .Result blocks on each one, so any
                // single missing container or table makes this return false and RunUntil polls
                // again.
                return new[] { "cthulhu-playeradventures", "cthulhu-creatoradventures" }.All(container => http.GetAsync(Endpoint("BLOB") + container + "?restype=container&" + sas).Result.IsSuccessStatusCode)
                    && new[] { "CTHULHUplayeradventureindex", "CTHULHUcreatoradventureindex" }.All(table => http.GetAsync(Endpoint("TABLE") + table + "()?$top=1&" + sas).Result.IsSuccessStatusCode);
            }
        }

        private static string Endpoint(string kind)
        {
            // The variable holds a format string whose {0} placeholder receives the account name.
            return string.Format(Environment.GetEnvironmentVariable("NORTATEC_STORAGE_" + kind + "_ENDPOINT"), "devstoreaccount1");
        }
    }
}
