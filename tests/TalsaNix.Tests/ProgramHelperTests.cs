/*
 * Checks the address helpers: isEmailAddress accepts a padded address with plus, underscore and
 * several domain parts and rejects a domain without a dot, a space and an empty string.
 */
using Xunit;

namespace TalsaNix.Tests
{
    public class ProgramHelperTests
    {
        // The address checks of the subscriber and block-list windows.
        [Fact]
        public void AddressesAndBlockListEntriesAreChecked()
        {
            Assert.True(I_Functions.isEmailAddress(" jane_doe+news@mail.example.co.uk "));
            Assert.False(I_Functions.isEmailAddress("john@example"));
            Assert.False(I_Functions.isEmailAddress("john smith@example.com"));
            Assert.False(I_Functions.isEmailAddress(""));

            // ValidateBlockAddress returns 1 for a full address, 2 for a bare domain and 0 for a
            // name with neither.
            Assert.Equal(1, I_Functions.ValidateBlockAddress("john@example.com"));
            Assert.Equal(2, I_Functions.ValidateBlockAddress("example.com"));
            Assert.Equal(0, I_Functions.ValidateBlockAddress("example"));
        }
    }
}
