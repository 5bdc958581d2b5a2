/*
 * Builds the display name and detail text for an adventure item from its attributes; derived view
 * models call InitializeItem and may override Refresh. The name takes a count and plural form from
 * QTY, and the details come from whichever of the WEPN, ARMR, COIN or TREAS checks matches first.
 */
using SimpleBind.EventBinding;
using NortaTec.Adventures.Data.AdventureModels;

using System;
using System.Collections.ObjectModel;

namespace Assets.ViewModels.AdventureRunner
{
    public class BaseItemViewModel
    {
        public BaseItemViewModel()
        {

        }

        public AdventureObject Item { get; protected set; }

        public string Name { get; protected set; }

        public string Details { get; protected set; }

        public ObservableCollection<Command> CommandList { get; protected set; }

        public virtual void Refresh()
        {

        }

        protected void InitializeItem(AdventureObject item)
        {
            Item = item;
			Name = item.Name;
			// Each call replaces CommandList with a new empty collection, dropping any commands
			// added earlier.
			CommandList = new ObservableCollection<Command>();

            var qty = item.GetAttributeValueOrZero("QTY");

            // For example, QTY 3 gives "3 " followed by the plural name; a missing QTY counts as
            // zero and keeps the plain name.
            if (qty > 1)
            {
				Name = String.Format("{0} {1}", qty, item.PluralName);
            }

			if (item.GetAttributeOrNull("WEPN") != null)
			{
				var die = (int)item.GetAttributeValueOrZero("DICE");
				var adds = (int)item.GetAttributeValueOrZero("ADDS");

                // Examples: dice 0 and adds 2 give "(2 Adds)"; dice 2 and adds 0 give "(2 dice)";
                // dice 1 and adds -1 give "(1 die - 1)"; with both zero the last branch gives "(0
                // dice + 0)".
                if (die == 0 && adds != 0)
                {
					Details = "(" + adds + " Adds)";
				}
				else if (die != 0 && adds == 0)
				{
                    Details = "(" + die + (die == 1 ? " die" : " dice") + ")";
				}
				else
				{
                    Details = "(" + die + (die == 1 ? " die " : " dice ") + (adds >= 0 ? "+ " : "- ") + Math.Abs(adds) + ")";
				}
			}
			else if (item.HasAttribute("ARMR"))
			{
                var hits = (int)item.GetAttributeValueOrZero("HITS");
                Details = "(" + hits + " armor)";
			}
			else if (item.HasAttribute("COIN"))
			{
                // Only a single coin gets its count prefixed here, because larger piles already
                // received the plural form above.
                if (qty == 1)
                {
					Name = String.Format("{0} {1}", qty, item.Name);
                }
			}
			else if (item.HasAttribute("TREAS"))
			{
                // The value per unit is multiplied by the quantity, so GPV 5 and QTY 3 give "(15
                // GP)"; without QTY the total shown is 0.
                Details = "(" + item.GetAttributeValueOrZero("GPV") * qty + " GP)";
			}
        }
    }
}
