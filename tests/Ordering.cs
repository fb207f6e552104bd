using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

[assembly: TestCollectionOrderer("CylaRio.Tests.CollectionsByName", "CylaRio.Tests")]

namespace CylaRio.Tests
{
    /// <summary>
    /// Every program started in this process keeps its pipe server: the link test runs first, so its instance alone
    /// answers the pipe.
    /// </summary>
    public class CollectionsByName : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName);
        }
    }
}
