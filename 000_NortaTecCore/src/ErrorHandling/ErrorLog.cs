/*
 * Records an error's message, source class and method, and exception, stamping the UTC time when
 * the record is built; ToString renders it as one line, with the exception's text on following
 * lines when there is one.
 */
using System;

namespace NortaTec.Core.ErrorHandling
{
    /// <summary>
    /// One recorded error: where it happened and the exception behind it.
    /// </summary>
    public class ErrorLog
    {
        public ErrorLog(string message, string className, string methodName, Exception exception)
        {
            Message = message;
            ClassName = className;
            MethodName = methodName;
            Exception = exception;
            // Taken at construction, so a record built early and sent later carries the earlier
            // time.
            TimestampUtc = DateTime.UtcNow;
        }

        public string Message { get; private set; }
        public string ClassName { get; private set; }
        public string MethodName { get; private set; }
        public Exception Exception { get; private set; }
        public DateTime TimestampUtc { get; private set; }

        public override string ToString()
        {
            // The o format gives round-trip ISO 8601 text, ending in Z because the value is UTC.
            return string.Format("{0:o} {1}.{2}: {3}{4}", TimestampUtc, ClassName, MethodName, Message,
                Exception == null ? string.Empty : Environment.NewLine + Exception);
        }
    }
}
