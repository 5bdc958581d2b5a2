// Stand-in for PlayFab.PlayFabClientAPI of the PlayFab client SDK, a sign-in and billing service.
// Here it is local and answers at once, on the caller's thread: every login succeeds for one
// local player (an e-mail login only with the credentials added in this process); title data and
// the store catalog come from TitleData.json and Catalog.json beside this file (embedded in the
// assembly); an account recovery request succeeds only for the e-mail added in this process and
// sends nothing; the inventory is empty, both currencies are 0, and every purchase or spend fails
// (unpaid). Nothing here can be set to answer otherwise.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private static readonly object m_lock = new object();
        private static string m_playFabId;
        private static string m_registeredPlayFabId;
        private static string m_username;
        private static string m_email;
        private static string m_password;

        /// <summary>
        /// CreateAccount is ignored here, so an unknown id always signs in, whereas PlayFab answers
        /// AccountNotFound when CreateAccount is not true.
        /// </summary>
        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.CustomId))
            {
                Fail(errorCallback, "InvalidParams", "CustomId is required.");
                return;
            }
            // The same custom id always signs in the same local player.
            var id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(request.CustomId))).Substring(0, 16);
            resultCallback?.Invoke(SignIn(id));
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            string id;
            lock (m_lock)
            {
                id = m_email != null && string.Equals(request.Email, m_email, StringComparison.OrdinalIgnoreCase) && request.Password == m_password ? m_registeredPlayFabId : null;
            }
            if (id == null)
            {
                Fail(errorCallback, "InvalidEmailOrPassword", "Invalid email address or password.");
                return;
            }
            resultCallback?.Invoke(SignIn(id));
        }

        public static void AddUsernamePassword(AddUsernamePasswordRequest request, Action<AddUsernamePasswordResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!IsLoggedIn(errorCallback))
            {
                return;
            }
            // Only emptiness is checked here, and a later call replaces the stored credentials and
            // ties them to the current player; PlayFab also checks their format and that they are
            // not already in use.
            if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Email) || string.IsNullOrEmpty(request.Password))
            {
                Fail(errorCallback, "InvalidParams", "Username, Email and Password are required.");
                return;
            }
            lock (m_lock)
            {
                m_registeredPlayFabId = m_playFabId;
                m_username = request.Username;
                m_email = request.Email;
                m_password = request.Password;
            }
            resultCallback?.Invoke(new AddUsernamePasswordResult());
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (string.IsNullOrEmpty(request.Email))
            {
                Fail(errorCallback, "InvalidParams", "Email is required.");
                return;
            }
            bool known;
            lock (m_lock)
            {
                known = string.Equals(request.Email, m_email, StringComparison.OrdinalIgnoreCase);
            }
            if (!known)
            {
                Fail(errorCallback, "AccountNotFound", "No account is registered with this email address.");
                return;
            }
            resultCallback?.Invoke(new SendAccountRecoveryEmailResult());
        }

        public static void ForgetAllCredentials()
        {
            lock (m_lock)
            {
                m_playFabId = null;
            }
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!IsLoggedIn(errorCallback))
            {
                return;
            }
            UserAccountInfo info;
            lock (m_lock)
            {
                // DisplayName copies the username here, while PlayFab keeps the display name
                // separate and does not set it from the username.
                var registered = m_playFabId == m_registeredPlayFabId;
                info = new UserAccountInfo
                {
                    PlayFabId = m_playFabId,
                    Username = registered ? m_username : null,
                    TitleInfo = new UserTitleInfo { DisplayName = registered ? m_username : null },
                    PrivateInfo = new UserPrivateAccountInfo { Email = registered ? m_email : null }
                };
            }
            resultCallback?.Invoke(new GetAccountInfoResult { AccountInfo = info });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!IsLoggedIn(errorCallback))
            {
                return;
            }
            resultCallback?.Invoke(new GetTitleDataResult { Data = ReadResource<Dictionary<string, string>>("TitleData.json") });
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!IsLoggedIn(errorCallback))
            {
                return;
            }
            var catalogs = ReadResource<Dictionary<string, List<CatalogItem>>>("Catalog.json");
            List<CatalogItem> items;
            // A null CatalogVersion reads the empty key of Catalog.json here, whereas PlayFab then
            // uses the title's primary catalog; an unknown version gives an empty list.
            catalogs.TryGetValue(request.CatalogVersion ?? string.Empty, out items);
            resultCallback?.Invoke(new GetCatalogItemsResult { Catalog = items ?? new List<CatalogItem>() });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (!IsLoggedIn(errorCallback))
            {
                return;
            }
            resultCallback?.Invoke(new GetUserInventoryResult
            {
                Inventory = new List<ItemInstance>(),
                VirtualCurrency = new Dictionary<string, int> { { "TX", 0 }, { "FP", 0 } }
            });
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (IsLoggedIn(errorCallback))
            {
                Fail(errorCallback, "InsufficientFunds", "Unpaid: no purchase can be made here.");
            }
        }

        public static void SubtractUserVirtualCurrency(SubtractUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            if (IsLoggedIn(errorCallback))
            {
                Fail(errorCallback, "InsufficientFunds", "Unpaid: the balance of " + request.VirtualCurrency + " is 0.");
            }
        }

        private static LoginResult SignIn(string playFabId)
        {
            lock (m_lock)
            {
                m_playFabId = playFabId;
            }
            return new LoginResult { PlayFabId = playFabId, SessionTicket = playFabId + "-" + Guid.NewGuid().ToString("N") };
        }

        /// <summary>
        /// A call made before login reaches the error callback here; the PlayFab Unity SDK throws a
        /// PlayFabException for it instead.
        /// </summary>
        private static bool IsLoggedIn(Action<PlayFabError> errorCallback)
        {
            lock (m_lock)
            {
                if (m_playFabId != null)
                {
                    return true;
                }
            }
            Fail(errorCallback, "NotAuthenticated", "Must be logged in to call this method.");
            return false;
        }

        private static void Fail(Action<PlayFabError> errorCallback, string error, string message)
        {
            errorCallback?.Invoke(new PlayFabError { Error = error, ErrorMessage = message });
        }

        private static T ReadResource<T>(string fileName)
        {
            using (var stream = typeof(PlayFabClientAPI).Assembly.GetManifestResourceStream("PlayFab." + fileName))
            {
                return JsonSerializer.Deserialize<T>(stream, new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip });
            }
        }
    }
}
