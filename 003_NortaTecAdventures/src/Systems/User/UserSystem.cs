/*
 * Holds the current user profile, loaded through the persistence system or created fresh, and
 * keeps the Provider registration pointing at it. Initialize must run first. Saving, resetting and
 * login handling all work on CurrentUserProfile, and login handling is virtual so subclasses can
 * make use of the player data.
 */
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Adventures.Data.Models;
using NortaTec.Adventures.Systems.User.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;

namespace NortaTec.Adventures.Systems.User
{
    public class UserSystem : IUserSystem
    {
        private IDataPersistanceSystem m_dataPersistanceSystem;

        public UserProfile CurrentUserProfile { get; protected set; }
    
        public void Initialize()
        {
            m_dataPersistanceSystem = Provider.Get<IDataPersistanceSystem>();
            // A null load result falls back to a default profile, so CurrentUserProfile is never
            // null after this line.
            CurrentUserProfile = m_dataPersistanceSystem.LoadUserProfile() ?? new UserProfile();
            // Registers this instance; ResetUserProfile registers the new object in its place.
            Provider.Register(CurrentUserProfile);
        }
       
        /// <summary>
        /// Reset the user profile to defaults and save it
        /// </summary>
        public void ResetUserProfile()
        {
            CurrentUserProfile = new UserProfile();
            Provider.Register(CurrentUserProfile);

            // ProfileReset is dispatched only when the save succeeds. The in-memory profile and
            // its registration are already replaced either way.
            if (SaveUserProfile())
            {
                UserSignals.ProfileReset.Dispatch();
            }
        }

        public bool SaveUserProfile()
        {
            return Provider.Get<IDataPersistanceSystem>().Save(CurrentUserProfile);
        }

        public virtual void UserLoggedIn(object playerData, bool autoLogin)
        {
            UpdateLoggedInUserProfile(playerData);
            UserSignals.UserLoggedIn.Dispatch(autoLogin);
        }

        /// <summary>
        /// The base version ignores playerData and only saves the current profile; the save result
        /// is discarded.
        /// </summary>
        public virtual void UpdateLoggedInUserProfile(object playerData)
        {
            SaveUserProfile();
        }
    }
}
