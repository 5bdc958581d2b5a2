using NortaTec.Adventures.Systems.User;
using PlayFab.ClientModels;

/// <summary>
/// The user system with the PlayFab account merged into the profile at each login or account
/// update: ids, names and e-mail from the account info, currencies from PlayFabSessionData
/// (TX = primary, FP = secondary).
/// </summary>
public class PlayfabUserManager : UserSystem
{
	public override void UpdateLoggedInUserProfile(object playerData)
	{
		var account = playerData as UserAccountInfo;
		if (account != null)
		{
			CurrentUserProfile.AccountId = account.PlayFabId;
			CurrentUserProfile.Name = account.Username;
			CurrentUserProfile.DisplayName = account.TitleInfo != null ? account.TitleInfo.DisplayName : null;
			CurrentUserProfile.EmailAddress = account.PrivateInfo != null ? account.PrivateInfo.Email : null;
		}

		CurrentUserProfile.CurrentCurrencyPrimary = PlayFabSessionData.Tickets;
		CurrentUserProfile.CurrentCurrencySecondary = PlayFabSessionData.FreePlays;

		base.UpdateLoggedInUserProfile(playerData);
	}
}
