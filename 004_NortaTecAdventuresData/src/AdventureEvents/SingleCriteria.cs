namespace NortaTec.Adventures.Data.AdventureEvents
{
    /// <summary>
    /// Met when the value equals Value.
    /// </summary>
    public class SingleCriteria : QueryCriteria
    {
        public float Value { get; set; }

        public override bool MeetsCriteria(float value)
        {
            return value == Value;
        }
    }
}
