using System;
using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.CloudDataManagement.Models;

namespace NortaTec.Adventures.Data.AdventureModels
{
    public class CatalogItemModel
    {
        private string m_coverImagePath;

        public string CoverImage { get; set; }
        public string CoverImagePath
        {
            // The path is computed once and cached, so changing CoverImage afterwards has no
            // effect until the setter resets it.
            get
            {
                // Try to get the image path (if it exists) if not make it, otherwise use the normal.
                return m_coverImagePath ?? (m_coverImagePath = CoverImage == null || CoverImage.Contains(":") ? CoverImage : string.Format("ip:{0}",CoverImage));
                
            }
            // Assigning null clears the cache so the next read rebuilds the path from CoverImage.
            set { m_coverImagePath = value; }
        }

        public string TitleImage { get; set; }
        public string Title { get; set; }

        public string Description { get; set; }

        public string Author { get; set; }

        public List<string> PlayFabTags { get; set; }
        public bool IsUGC { get; set; }
        public float AggregateRating { get; set; }

        /// <summary>
        /// Information that is saved to the catalog (likely a PlayFab JSON of version, licensing, and configuration details
        /// </summary>
        public string AdditionalInfo { get; set; }

        public string StoreItemId { get; set; }
        public string IpId { get; set; }

        /// <summary>
        /// What the adventure costs to buy in the catalog
        /// </summary>
        public int CurrencyPrimaryCost { get; set; }

        /// <summary>
        /// What the adventure costs to play once in "pay as you play" cases or items that need to be unlocked one play at a time.
        /// </summary>
        public int SinglePlayCurrencySecondaryCost { get; set; }


        /// <summary>
        /// Separate from IsPreview, which marks an owned adventure being played as a preview.
        /// </summary>
        public bool PlayerOwned { get; set; }

        /// <summary>
        /// Denotes that the player owns an adventure and is simply playing a preview
        /// </summary>
        public bool IsPreview { get; set; }

        // Set correctly if an Adventure has a mod casing and a quest casing.
        public bool IsShared { get; set; }

        // Deserialized from catalog.
        public Adventure Adventure { get; set; }

        public bool IsInProgress { get; set; }

        public PlayerAdventureIndex PlayerAdventureIndex { get; set; }

    }
}
