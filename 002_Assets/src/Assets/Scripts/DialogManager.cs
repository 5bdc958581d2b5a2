/*
 * Shows modal dialogs in response to view and error signals, each behind its own blocking overlay,
 * and removes them when their view model raises Close. Signal handlers defer to the main thread
 * through the task manager before touching Unity objects. ShowDialog then instantiates an overlay
 * copy and a DialogContent copy under ParentTransform and records both in a tracker keyed by the
 * view model. On close, the tracker is handed to a CanvasFader found in the dialog or its sibling
 * content, which fades and destroys them; if there is no fader, the objects are destroyed at once.
 */
using Assets.Signals;
using Assets.ViewModels.Dialogs;
using Assets.ViewModels.Interfaces;
using NortaTec.Core.ErrorHandling;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    public class DialogManager : MonoBehaviour
    {
        /// <summary>
        /// Pairs the overlay and dialog instances created for one view model so both can be removed
        /// together.
        /// </summary>
        public class DialogTracker
        {
            public GameObject BlockOverlay;
            public GameObject View;
            public Color OriginalBlockOverlayColor;
        }

        public Transform ParentTransform;
        public GameObject BlockOverlay;
        public GameObject DialogContent;

        private ITaskManager m_taskManager;
        /// <summary>
        /// Holds one entry per open dialog, and its count is what CheckBlockOverlayActive reports.
        /// Showing a view model that is already open makes Dictionary.Add throw.
        /// </summary>
        private readonly Dictionary<IDialogViewModel, DialogTracker> m_dialogToBlockOverlay = new Dictionary<IDialogViewModel, DialogTracker>();

        private void Awake()
        {
            // Listeners are added in Awake and removed in OnDestroy, so a destroyed manager
            // receives no more signals.
            ErrorSignals.Error.AddListener(ErrorHandler);        
            ViewSignals.ShowDialog.AddListener(ShowDialogHandler);
            ViewSignals.ShowDialogAdv.AddListener(ShowDialogAdvHandler);

            m_taskManager = Provider.Get<ITaskManager>();
        }

        private void OnDestroy()
        {
            ErrorSignals.Error.RemoveListener(ErrorHandler);
            ViewSignals.ShowDialog.RemoveListener(ShowDialogHandler);
            ViewSignals.ShowDialogAdv.RemoveListener(ShowDialogAdvHandler);
        }

        private void ShowDialogAdvHandler(IDialogViewModel dialogViewModel, float blockingOpacity)
        {
            ShowDialogOnMain(dialogViewModel, blockingOpacity);
        }

        private void ShowDialogHandler(IDialogViewModel dialogViewModel)
        {
            ShowDialogOnMain(dialogViewModel);
        }
    
        private void ErrorHandler(string message)
        {
            // Any error signal becomes an OK dialog titled Error whose callback does nothing.
            ShowDialogOnMain(new OkDialogViewModel("Error", message, () => { }));
        }

        /// <summary>
        /// Deferring through the task manager lets the signals be raised from any thread, since the
        /// Instantiate and transform calls in ShowDialog must run on Unity's main thread.
        /// </summary>
        private void ShowDialogOnMain(IDialogViewModel dialogViewModel, float? blockingOpacity = null)
        {
            m_taskManager.StartOnMain(() => { ShowDialog(dialogViewModel, blockingOpacity); });
        }

        private void ShowDialog(IDialogViewModel dialogViewModel, float? blockingOpacity = null)
        {
            var newTracker = new DialogTracker();
            newTracker.BlockOverlay = CreateBlockOverlay();
            // The colour is read from the BlockOverlay template, not the copy. With a
            // blockingOpacity of 0.3, only the copy's alpha becomes 0.3 and its RGB stays the
            // template's.
            newTracker.OriginalBlockOverlayColor = BlockOverlay.GetComponent<Image>().color;
            if (blockingOpacity.HasValue)
            {
                newTracker.BlockOverlay.GetComponent<Image>().color = new Color(newTracker.OriginalBlockOverlayColor.r, newTracker.OriginalBlockOverlayColor.g, newTracker.OriginalBlockOverlayColor.b, blockingOpacity.Value);
            }

            dialogViewModel.Close += DialogViewModelClosed;
            newTracker.View = Instantiate(DialogContent);
            newTracker.View.transform.SetParent(ParentTransform, false);
            // The overlay was made last sibling first, so making the dialog last sibling
            // afterwards draws it above its own overlay.
            newTracker.View.transform.SetAsLastSibling();
            newTracker.View.SetActive(true);
            // Assigning the view model to the content's BindingContext lets one DialogContent
            // template display any dialog view model.
            newTracker.View.GetComponent<SimpleBind.DataBinding.BindingContext>().Value = dialogViewModel;
        
            m_dialogToBlockOverlay.Add(dialogViewModel, newTracker);
        }

        private GameObject CreateBlockOverlay()
        {
            var overlay = Instantiate(BlockOverlay);
            overlay.transform.SetParent(ParentTransform, false);
            overlay.transform.SetAsLastSibling();
            // The copy takes the template's active state, and the template may be inactive.
            overlay.SetActive(true);
            return overlay;
        }

        private void DialogViewModelClosed(object sender, EventArgs e)
        {
            // Close may be raised from any thread, so the lookup and destruction are queued on the
            // main thread.
            m_taskManager.StartOnMain(() =>
            {
                var dialogViewModel = sender as IDialogViewModel;
                if (dialogViewModel != null)
                {
                    // After this unsubscribe, a second Close from the same view model no longer
                    // reaches this handler.
                    dialogViewModel.Close -= DialogViewModelClosed;
                
                    DialogTracker tracker;
                    if (m_dialogToBlockOverlay.TryGetValue(dialogViewModel, out tracker))
                    {
                        var fader = FindAndConfigureCanvasFader(tracker);
                        if (fader != null)
                        {
                            // The fader component is responsible for destroying the block overlay and the
                            // dialog content when it finishes fading out.
                            fader.Wipeout();
                        }
                        else
                        {
                            // Destroy the block overlay and the dialog content if we could not find a
                            // cavnas fader component.
                            Destroy(tracker.BlockOverlay);
                            Destroy(tracker.View);
                        }
                        // The entry is removed at once, even while a fader is still animating, so
                        // CheckBlockOverlayActive turns false before the overlay has visibly gone.
                        m_dialogToBlockOverlay.Remove(dialogViewModel);
                    }
                }
            });
        }

        /// <summary>
        /// Looks for a CanvasFader in the dialog's own hierarchy first, then in content that a
        /// ContentControl on the dialog root shows as a sibling. Whichever fader is found is given
        /// the objects to destroy when its fade-out ends; a null result means none was found.
        /// </summary>
        private CanvasFader FindAndConfigureCanvasFader(DialogTracker tracker)
        {
            // First, search inside the dialog for a canvas fader.
            CanvasFader defaultFader = tracker.View.GetComponentInChildren<CanvasFader>();
            if (defaultFader != null)
            {
                defaultFader.BlockOverlayToDestroy = tracker.BlockOverlay;
                defaultFader.DialogContentToDestroy = tracker.View;
            }
            else
            {
                // This is the case of the overlay itself. So we should
                // check whether it is a prefab which is shown as
                // a sibling of the dialog object.
                SimpleBind.Controls.ContentControl content = tracker.View.GetComponent<SimpleBind.Controls.ContentControl>();
                if (content != null && content.IsContentShownAsSibling && content.CurrentGameObject != null)
                {
                    defaultFader = content.CurrentGameObject.GetComponentInChildren<CanvasFader>();
                    if (defaultFader != null)
                    {
                        defaultFader.BlockOverlayToDestroy = tracker.BlockOverlay;
                        defaultFader.DialogContentToDestroy = tracker.View;
                        // Content shown as a sibling is not a child of the dialog view, so it is
                        // handed to the fader separately.
                        defaultFader.SiblingContentToDestroy = content.CurrentGameObject;
                    }
                }
            }
            return defaultFader;
        }

        public Boolean CheckBlockOverlayActive()
        {
            // True while at least one dialog has been shown and not yet closed.
            return (m_dialogToBlockOverlay.Count == 0) ? false : true;
        }
    }
}
