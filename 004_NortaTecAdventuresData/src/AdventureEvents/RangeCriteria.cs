namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value lies between Min and Max, both included.
    /// </summary>
    public class RangeCriteria : QueryCriteria
    {
        public float Min { get; set; }
        public float Max { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value >= Min && value <= Max;
        }
    }
}
