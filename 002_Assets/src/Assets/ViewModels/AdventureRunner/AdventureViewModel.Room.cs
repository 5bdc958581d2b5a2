using NortaTec.Adventures.Data.AdventureModels;

namespace Assets.ViewModels.AdventureRunner
{
    public partial class AdventureViewModel
    {
        /// <summary>
        /// Shows the room the current adventure is in. The first room of a start or resume gets a
        /// new room screen and drops whatever an earlier run left stacked. While an overlay is on
        /// top, the room stays on the stack and shows again when the overlay closes. A current event
        /// that needs no input is processed at once; that may lead on to other rooms, which come
        /// back here.
        /// </summary>
        void NavigatedToRoom(Room room)
        {
            if (m_roomViewModel == null)
            {
                m_roomViewModel = new AdventureRoomViewModel(m_currentAdventure);
                m_viewModelStack.Clear();
            }

            m_roomViewModel.UpdateRoom(room);

            if (m_viewModelStack.Count == 0)
            {
                CurrentRoomViewModel = m_roomViewModel;
                ShowHideEditorViewModel(true);
            }

            var currentEvent = m_currentAdventure.CurrentEvent;
            if (currentEvent != null && !currentEvent.InputRequired)
            {
                m_currentAdventure.ProcessCurrentEvent();
            }
        }
    }
}
