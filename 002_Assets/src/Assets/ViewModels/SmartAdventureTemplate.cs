/*
 * A selectable catalog tile that adds a zoomed flag and owner callbacks for play, zoom in and zoom
 * out. Each zoom method acts only when the flag actually flips, and it calls back only when its
 * argument is true. The owner passes false to reset every tile, so resetting does not call back
 * into the owner again.
 */
using System;
using Assets.ViewModels.CharacterCreation;
using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels
{
    public class SmartAdventureTemplate : SelectableViewModel<CatalogItemModel>
    {
        public bool isZoomedIn = false;
        public Action<SmartAdventureTemplate> OnPlay;
        public Action<SmartAdventureTemplate> OnZoomIn;
        public Action<SmartAdventureTemplate> OnZoomOut;
       
        /// <summary>
        /// Selection goes through the base class; the play and zoom actions are stored as is.
        /// </summary>
        public SmartAdventureTemplate(CatalogItemModel data, Action<SelectableViewModel<CatalogItemModel>> onSelectedAction,
            Action<SmartAdventureTemplate> onPlayAction, Action<SmartAdventureTemplate> zoomIn, Action<SmartAdventureTemplate> zoomOut) : base(data, onSelectedAction)
        {
            OnZoomIn = zoomIn;
            OnZoomOut = zoomOut;
            OnPlay = onPlayAction;
        }

        public void ZoomIn()
        {
            ZoomIn(true);
        }

        public void ZoomIn(bool wasClicked)
        {
            // A tile that is already zoomed ignores the call, so a repeat click neither calls back
            // nor re-zooms.
            if (!isZoomedIn)
            {
                isZoomedIn = true;

                if (wasClicked)
                {
                    OnZoomIn(this);
                }
            }
        }

        public void ZoomOut()
        {
            ZoomOut(true);
        }

        public void ZoomOut(bool wasCurrentTemplate)
        {
            if (isZoomedIn)
            {
                isZoomedIn = false;

                // When the owner resets tiles it passes false here, so only the flag changes.
                if (wasCurrentTemplate)
                {
                    OnZoomOut(this);
                }
            }
        }

        public void Play()
        {
            // Hands this tile to the owner's play handler; in the lobby, that handler selects the
            // tile and starts play.
            OnPlay(this);
        }
    }
}
