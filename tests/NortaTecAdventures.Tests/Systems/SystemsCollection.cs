using Xunit;

namespace NortaTecAdventures.Tests.Systems
{
    /// <summary>
    /// The systems are process-wide (Provider, static signals), so their tests share one set-up
    /// and run one at a time.
    /// </summary>
    [CollectionDefinition("Systems")]
    public class SystemsCollection : ICollectionFixture<SystemsFixture>
    {
    }
}
