/*
 * One Container entry of a List Containers reply: its name and properties.
 */
namespace AzureStorageClient.Models
{
    public class ContainerResult
    {
        public string Name { get; set; }
        public ContainerProperties Properties { get; set; }
    }
}
