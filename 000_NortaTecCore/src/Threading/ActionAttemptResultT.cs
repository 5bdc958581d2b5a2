namespace NortaTec.Core.Threading
{
    /// <summary>
    /// An action's outcome with the data it produced.
    /// </summary>
    public class ActionAttemptResult<T> : ActionAttemptResult
    {
        public T Data { get; set; }
    }
}
