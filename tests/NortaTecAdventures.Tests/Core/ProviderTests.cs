using NortaTec.Core.Services;
using Xunit;

namespace NortaTecAdventures.Tests.Core
{
    public class ProviderTests
    {
        private interface IProbe { }
        private interface IUnregistered { }
        private class Probe : IProbe { }

        [Fact]
        public void Get_FindsByInterfaceLatestRegistrationOrNull()
        {
            Probe first = new Probe();
            Probe second = new Probe();

            // Registered under its runtime type, fetched through the interface it implements.
            Provider.Register(first);
            Assert.Same(first, Provider.Get<IProbe>());
            Assert.Same(first, Provider.Get<Probe>());

            // A typed registration wins over the runtime-keyed one and replaces an earlier one.
            Provider.Register<IProbe>(new Probe());
            Provider.Register<IProbe>(second);
            Assert.Same(second, Provider.Get<IProbe>());

            Assert.Null(Provider.Get<IUnregistered>());
        }
    }
}
