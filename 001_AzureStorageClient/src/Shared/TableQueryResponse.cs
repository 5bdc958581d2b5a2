using Newtonsoft.Json.Linq;

namespace AzureStorageClient.Shared
{
    /// <summary>
    /// Result of a table query: the rows as returned by the service, converted to the caller's
    /// type when assigned to a CallbackResponse of that type.
    /// </summary>
    public class TableQueryResponse : CallbackResponse
    {
        public JArray Entities { get; set; }
    }
}
