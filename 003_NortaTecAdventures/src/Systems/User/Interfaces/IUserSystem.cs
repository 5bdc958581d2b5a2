using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Systems.User.Interfaces
{
    /// <summary>
    /// Holds the current user profile and reports logins.
    /// </summary>
    public interface IUserSystem
    {
        UserProfile CurrentUserProfile { get; }
        void Initialize();
        void ResetUserProfile();
        bool SaveUserProfile();
        void UserLoggedIn(object playerData, bool autoLogin);
        void UpdateLoggedInUserProfile(object playerData);
    }
}
