using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Base for events the player acts on, shown with a Name and Description. Input is required
    /// unless a subclass or the data switches it off.
    /// </summary>
    public abstract class InputRequiredAdventureEvent : AdventureEvent
    {
        public string Name { get; set; }
        public string Description { get; set; }

        protected InputRequiredAdventureEvent()
        {
            InputRequired = true;
        }

        protected override void CloneTo(AdventureEvent other)
        {
            base.CloneTo(other);

            var inputEvent = other as InputRequiredAdventureEvent;
            if (inputEvent != null)
            {
                inputEvent.Name = Name;
                inputEvent.Description = Description;
            }
        }
    }
}
