using Xunit;

namespace TalsaNix.Tests
{
    public class ProgramHelperTests
    {
        [Theory]
        [InlineData("john.smith@example.com", true)]
        [InlineData(" jane_doe+news@mail.example.co.uk ", true)]
        [InlineData("john@example", false)]
        [InlineData("john smith@example.com", false)]
        [InlineData("@example.com", false)]
        [InlineData("john@@example.com", false)]
        [InlineData("", false)]
        public void EmailAddressIsChecked(string text, bool isAddress)
        {
            Assert.Equal(isAddress, I_Functions.isEmailAddress(text));
        }

        [Theory]
        [InlineData("john@example.com", 1)]
        [InlineData("example.com", 2)]
        [InlineData("example", 0)]
        public void BlockListEntryIsAddressOrDomain(string text, int result)
        {
            Assert.Equal(result, I_Functions.ValidateBlockAddress(text));
        }
    }
}
