namespace AzureStorageClient.Shared
{
    public class CallbackResponse<T> : CallbackResponse
    {
        public T Result { get; set; }

        /// <summary>
        /// Lets a table query callback fill a typed response: the rows are read as T.
        /// </summary>
        public static implicit operator CallbackResponse<T>(TableQueryResponse response)
        {
            if (response == null)
            {
                return null;
            }

            return new CallbackResponse<T>
            {
                Status = response.Status,
                Exception = response.Exception,
                Result = response.Entities == null ? default(T) : response.Entities.ToObject<T>()
            };
        }
    }
}
