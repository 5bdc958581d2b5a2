namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value is less than or equal to Value.
    /// </summary>
    public class LessThanOrEqualCriteria : QueryCriteria
    {
        public float Value { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value <= Value;
        }
    }
}
