using System.Collections.Generic;
using System.Linq;
using NortaTec.Adventures.Data.AdventureModels;

namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Branches on a target's attribute through a list of criteria; the first one met gives the
    /// next event, else DefaultNextEventId.
    /// </summary>
    public class QueryEvent : AdventureEvent, IQueryCriteriaAdventureEvent
    {
        public string Target { get; set; }
        public string TargetExp { get; set; }
        public string Attribute { get; set; }
        public List<IQueryCriteria> Criteria { get; set; }
        public int DefaultNextEventId { get; set; }

        public QueryEvent()
        {
            // int.MaxValue is the default next-event Id when no criterion matches.
            DefaultNextEventId = int.MaxValue;
            Criteria = new List<IQueryCriteria>();
        }

        public override AdventureEvent Clone()
        {
            // The list is copied, but the criteria in it are shared.
            QueryEvent result = new QueryEvent
            {
                Target = Target,
                TargetExp = TargetExp,
                Attribute = Attribute,
                Criteria = Criteria?.ToList() ?? new List<IQueryCriteria>(),
                DefaultNextEventId = DefaultNextEventId
            };

            CloneTo(result);

            return result;
        }

        public override void Reset()
        {
        }
    }
}
