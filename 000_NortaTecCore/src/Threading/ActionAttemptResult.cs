namespace NortaTec.Core.Threading
{
    /// <summary>
    /// The outcome of an attempted action, handed to its callback.
    /// </summary>
    public class ActionAttemptResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }

        public static ActionAttemptResult SuccessResult()
        {
            return new ActionAttemptResult { Success = true };
        }

        public static ActionAttemptResult FailResult()
        {
            return new ActionAttemptResult { Success = false };
        }
    }
}
