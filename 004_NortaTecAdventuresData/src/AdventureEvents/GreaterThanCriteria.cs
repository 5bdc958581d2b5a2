namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value is greater than Value.
    /// </summary>
    public class GreaterThanCriteria : QueryCriteria
    {
        public float Value { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value > Value;
        }
    }
}
