/*
 * Input-requiring event that ends the adventure with a status. Clone copies the status and then
 * calls CloneTo.
 */
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class CompleteAdventureEvent : InputRequiredAdventureEvent
    {
        public CompleteAdventureStatus Status { get; set; }

        /// <summary>
        /// Defaults to Died and turns off the inherited input requirement, so the event needs no
        /// player input unless this is changed.
        /// </summary>
        public CompleteAdventureEvent()
        {
            Status = CompleteAdventureStatus.Died;
            InputRequired = false;
        }

        public override AdventureEvent Clone()
        {
            CompleteAdventureEvent result = new CompleteAdventureEvent
            {
                Status = Status
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
