/*
 * Turns a bard text event into displayable text. The event's Text first goes through
 * AdventureExpression.EvaluateStringReplace with the adventure context. Each <<key>> token is then
 * swapped for a random entry from the event's Replacements lists. The event is reset, and the
 * result carries the text and the event's NextEventId.
 */
using System;
using NortaTec.Adventures.Data.AdventureEvents;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using NortaTec.Adventures.Systems.AdventureEvents;
using NortaTec.Adventures.Systems.AdventureRunner.Interfaces;
using NortaTec.Core.ErrorHandling;

namespace NortaTec.Adventures.AdventureEvents
{
    public class BardTextEventProcessor : AdventureEventProcessor<BardTextEvent>
    {
        /// <summary>
        /// One generator shared by every instance, so successive picks from the same list vary
        /// between calls.
        /// </summary>
        private static Random Rnd = new Random();

        public override IAdventureEventResult Process(BardTextEvent adventureEvent, IAdventureContext context)
        {
            string text = AdventureExpression.EvaluateStringReplace(adventureEvent.Text, context);
            // Token replacement runs after expression evaluation, so tokens that the expressions
            // produce are replaced too.
            text = this.PerformReplacements(text, adventureEvent);

            adventureEvent.Reset();
            return new BardTextEventResult()
            {
                NextEventId = adventureEvent.NextEventId,
                BardText = text
            };
        }

        /// <summary>
        /// Scans left to right for "&lt;&lt;" and the next "&gt;&gt;", and uses the text between
        /// them as the key. For "A &lt;&lt;tune&gt;&gt; plays" with tune mapped to ["jig",
        /// "dirge"], one entry is picked, giving for example "A jig plays". Keys with no entry stay
        /// in the text, and null or empty input is returned unchanged.
        /// </summary>
        private string PerformReplacements(string text, BardTextEvent adventureEvent)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            bool complete = false;
            int index = 0;
            try
            {
                while (!complete)
                {
                    var start = text.IndexOf("<<", index);
                    if (start >= 0)
                    {
                        var end = text.IndexOf(">>", start);

                        if (end >= 0)
                        {
                            var key = text.Substring(start + 2, end - start - 2);
                            if (adventureEvent.Replacements.TryGetValue(key, out var list))
                            {
                                var newStr = list[Rnd.Next(list.Count)];

                                text = text.Substring(0, start) + newStr + text.Substring(end + 2);
                            }

                            // Scanning resumes two characters past the token start whether or not
                            // a swap happened, so an unknown key is stepped over rather than
                            // matched again.
                            index = start + 2;
                        }
                        else
                        {
                            complete = true;
                        }
                    }
                    else
                    {
                        complete = true;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and the text as replaced so far is returned. For example,
                // an empty list makes Rnd.Next(0) return 0, and indexing that list then fails.
                ErrorSignals.LogError.Dispatch(new ErrorLog(ex.Message, nameof(BardTextEventProcessor),
                    nameof(PerformReplacements), ex));
            }

            return text;
        }
    }
}
