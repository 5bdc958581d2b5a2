/*
 * Event with text to show, a map of replacement lists and a next event id. Clone copies these
 * fields and then calls CloneTo.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class BardTextEvent : AdventureEvent
    {
        public string Text { get; set; }
        public Dictionary<string, List<string>> Replacements { get; set; }
        public int NextEventId { get; set; }

        public override AdventureEvent Clone()
        {
            // Replacements is assigned by reference, so the clone and the source share one
            // dictionary, and an edit through either is seen by both.
            BardTextEvent clone = new BardTextEvent
            {
                Text = Text,
                Replacements = Replacements,
                NextEventId = NextEventId
            };
            CloneTo(clone);
            return clone;
        }

        public override void Reset()
        {
        }
    }
}
