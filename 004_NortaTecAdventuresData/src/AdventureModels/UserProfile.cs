/*
 * A user's profile as an adventure object, holding account details, two currencies, owned
 * adventures and achievements. Setting the current character or changing an attribute also
 * dispatches on UserSignals, so listeners hear about each change.
 */
using System;
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureSignals;

namespace NortaTec.Adventures.Data.AdventureModels
{
	public class UserProfile : AdventureObject
	{
		private Guid m_currentCharacterGuid;

		public Guid Guid { get; set; }
		public List<AchievementRecord> Achievements { get; set; }
		public List<string> AdventuresOwned { get; set; }
		public int CurrentCurrencyPrimary { get; set; }
		public int CurrentCurrencySecondary { get; set; }
		public string AccountId { get; set; }
		public string DisplayName { get; set; }
		public string EmailAddress { get; set; }
		public bool IsGoogleConnected { get; set; }
		public bool IsFacebookConnected { get; set; }
        public Boolean IsAdmin { get; set; }

		#region Constructors
		public UserProfile()
		{
			// Currencies start at zero and both lists start empty rather than null.
			CurrentCurrencyPrimary = 0;
			CurrentCurrencySecondary = 0;
			AdventuresOwned = new List<string>();
			Achievements = new List<AchievementRecord>();
		}
		#endregion

		public Guid CurrentCharacterGuid
		{
			get { return m_currentCharacterGuid; }
			set
			{
				// The signal fires on every set, even when the Guid is unchanged, and carries the
				// new value.
				m_currentCharacterGuid = value;
				UserSignals.SelectedCharacterChanged.Dispatch(m_currentCharacterGuid);
			}
		}
        
		public override AdventureAttribute ModifyAttribute(string key, float amount)
		{
			// The base change runs first; the signal then sends the resulting attribute with the
			// amount that was requested.
			var attribute = base.ModifyAttribute(key, amount);
			UserSignals.AttributeUpdated.Dispatch(this, attribute, amount);
			return attribute;
		}

		public override AdventureAttribute SetAttribute(string key, bool newValue)
		{
			// The old value is read before the base set so the signal can carry the difference: an
			// attribute that reads 0 before and 1 after sends 1.
			var prevValue = GetAttributeValueOrZero(key);
			var result = base.SetAttribute(key, newValue);
			UserSignals.AttributeUpdated.Dispatch(this, result, (result.Value - prevValue));
			return result;
		}
	}
}
