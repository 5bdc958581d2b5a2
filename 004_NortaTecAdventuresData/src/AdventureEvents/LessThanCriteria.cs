namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value is less than Value.
    /// </summary>
    public class LessThanCriteria : QueryCriteria
    {
        public float Value { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value < Value;
        }
    }
}
