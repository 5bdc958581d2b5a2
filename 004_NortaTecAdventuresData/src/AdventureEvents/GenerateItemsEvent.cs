/*
 * Event that generates items from a generator or generator event group onto a target, with a
 * description and a flag allowing magical items. The IsGenerating flag and GeneratedItems list are
 * runtime-only, are not serialized and are not cloned.
 */
using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureEnums;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.AdventureModels.Interfaces;
using System.Runtime.Serialization;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    public class GenerateItemsEvent : AdventureEvent, INextEventId
    {
        public string Generator { get; set; }
        public string GeneratorEventGroup { get; set; }
        public string Description { get; set; }
        public bool AllowMagical { get; set; }
        public string Target { get; set; }
        public int NextEventId { get; set; }

        [IgnoreDataMember]
        public bool IsGenerating { get; set; }

        [IgnoreDataMember]
        public List<AdventureObject> GeneratedItems { get; set; }

        public override AdventureEvent Clone()
        {
            var result = new GenerateItemsEvent
            {
                Generator = Generator,
                GeneratorEventGroup = GeneratorEventGroup,
                Description = Description,
                AllowMagical = AllowMagical,
                Target = Target,
                NextEventId = NextEventId
            };

            CloneTo(result);

            return result;
        }

        /// <summary>
        /// Unlike most events here, Reset also puts the base State back to NotStarted and drops the
        /// generated items, so generation can run again from the start.
        /// </summary>
        public override void Reset()
        {
            IsGenerating = false;
            State = AdventureEventState.NotStarted;
            GeneratedItems = null;
        }
    }
}
