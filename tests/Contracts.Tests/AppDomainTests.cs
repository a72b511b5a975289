using System;
using Contracts.Data;
using Xunit;

namespace Contracts.Tests
{
    public class RemoteProbe : MarshalByRefObject, IInterAppDomainClass
    {
        public void ContractTest(EntityID id) { }
        public string DomainName() => AppDomain.CurrentDomain.FriendlyName;
    }

    public class AppDomainTests
    {
        private class ListLogger : ILogger
        {
            public readonly System.Collections.Generic.List<string> Lines = new System.Collections.Generic.List<string>();
            public void LogMessage(string message, LogLevel level) => Lines.Add(message);
            public void LogException(string message, Exception ex) => Lines.Add(message + ex.Message);
            public void LogException(Exception exception) => Lines.Add(exception.Message);
            public void Dispose() { }
        }

        [Fact]
        public void AppDomainLoaderRunsTheClassInItsOwnDomain()
        {
            var logger = new ListLogger();
            using (var loader = new AppDomainLoader<RemoteProbe>(logger))
            {
                Assert.NotEqual(AppDomain.CurrentDomain.FriendlyName, loader.Instance.DomainName());
            }
        }
    }
}
