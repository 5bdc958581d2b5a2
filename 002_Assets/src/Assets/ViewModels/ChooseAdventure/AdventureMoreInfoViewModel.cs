/*
 * Backs the more-info screen for a catalog adventure: it keeps the catalog item for binding,
 * builds a header whose back command returns to the details screen through the shared navigation
 * parent, and reports the visit as a screen navigation event.
 */
using System;
using System.Collections.Generic;
using Assets.ViewModels.Common;
using Assets.ViewModels.Interfaces;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureSignals;
using NortaTec.Adventures.Signals;
using NortaTec.Core.Signals;
using SimpleBind.EventBinding;

namespace Assets.ViewModels.ChooseAdventure
{
    public class AdventureMoreInfoViewModel
    {
        public AdventureMoreInfoViewModel(CatalogItemModel catalogInfo, INavigationContainer parent)
        {
            AdventureCatalog = catalogInfo;
            Header = new CommonHeaderViewModel
            {
                BackCommand = new Command("Back to Adventure Details", () => { parent.GoBack(); }),
                Title = catalogInfo.Title
            };
            // Same shape as the details screen's event, with a UTC timestamp under this screen's
            // own key.
            var args = new Dictionary<string, object>
            {
                { "InMoreAboutAdventure", DateTime.UtcNow },
                { "AdventureId", catalogInfo.StoreItemId }
            };
            NavigationSignals.ScreenNavigation.Dispatch(args);
        }

        public CatalogItemModel AdventureCatalog { get; set; }

        public CommonHeaderViewModel Header { get; private set; }
    }
}
