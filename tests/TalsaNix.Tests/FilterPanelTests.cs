using Xunit;

namespace TalsaNix.Tests
{
    public class FilterPanelTests
    {
        [Fact]
        public void Placeholder() { Assert.Equal("a", Global_FunLib.Replace("A", "A", "a")); }
    }
}
