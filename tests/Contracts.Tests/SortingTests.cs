using System.Collections.Generic;
using System.Linq;
using Contracts;
using Xunit;

namespace Contracts.Tests
{
    public class SortingTests
    {
        [Fact]
        public void AlphanumComparatorFast_SortsDigitRunsByNumber()
        {
            var names = new List<object> { "item10", "item2", "item1", "box3" };
            names.Sort(new AlphanumComparatorFast());
            Assert.Equal(new object[] { "box3", "item1", "item2", "item10" }, names.ToArray());
        }
    }
}
