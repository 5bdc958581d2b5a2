namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value is greater than or equal to Value.
    /// </summary>
    public class GreaterThanOrEqualCriteria : QueryCriteria
    {
        public float Value { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value >= Value;
        }
    }
}
