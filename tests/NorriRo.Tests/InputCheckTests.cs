/*
 * Checks Tools.IsValidEmail and Tools.IsValidAlphaText on inline cases: an email passes only as a
 * bare address, not with a display name, alone, empty or null, and text with a digit such as
 * "Calle 1" is refused.
 */
using NorriRo.Models;
using Xunit;

namespace NorriRo.Tests
{
    // The checks that registration, contact and email change rest on.
    public class InputCheckTests
    {
        [Theory]
        [InlineData("ana@example.com", true)]
        [InlineData("Ana <ana@example.com>", false)]
        [InlineData("ana", false)]
        [InlineData("", false)]
        [InlineData(null, false)]
        public void IsValidEmail_takes_only_a_bare_address(string email, bool valid) =>
            Assert.Equal(valid, Tools.IsValidEmail(email));

        [Theory]
        [InlineData("San Juan", true)]
        [InlineData("Calle 1", false)]
        public void IsValidAlphaText_needs_a_letter(string text, bool valid) =>
            Assert.Equal(valid, Tools.IsValidAlphaText(text));
    }
}
