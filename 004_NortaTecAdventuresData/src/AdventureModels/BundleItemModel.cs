/*
 * Store bundle data: its store id and text, its real and primary-currency costs, the primary and
 * secondary currency it grants, and its bundle type.
 */
using NortaTec.Adventures.Data.AdventureEnums;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class BundleItemModel
    {
        public string StoreItemId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public int RealCost { get; set; }
        public int CurrencyPrimaryCost { get; set; }

        //item rewards
        public int CurrencySecondaryIncluded { get; set; }
        public int CurrencyPrimaryIncluded { get; set; }
        public BundleType BundleType { get; set; }
    }
}
