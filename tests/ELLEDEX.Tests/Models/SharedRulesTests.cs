/*
 * Checks three groups of shared helpers with fixed inputs: the string rule chain and email check,
 * the English ordinal suffix for integers, and converting identity-provider enum values to and
 * from names.
 */
using ELLEDEX.Shared.Extensions;
using ELLEDEX.Shared.Models.Enum;

namespace ELLEDEX.Tests.Models;

public class SharedRulesTests
{
    [Fact]
    public void Validate_StopsAtTheFirstFailingRuleAndReturnsItsMessage()
    {
        // "abc" passes the whitespace rule but fails the length rule at 5. The result carries that
        // rule's message, not the later digits rule's.
        var (ok, message) = "abc".Validate(
            s => s.IsNotNullOrWhitespace("empty"),
            s => s.IsGreaterThan(5, "too short"),
            s => s.ContainsOnlyDigits("not digits"));

        Assert.False(ok);
        Assert.Equal("too short", message);
        // When every rule passes, the tuple is true with an empty message.
        Assert.Equal((true, string.Empty), "123456".Validate(s => s.IsEqualToLength(6), s => s.ContainsOnlyDigits()));
        Assert.False("a@b".IsValidEmailAddress().result);
        Assert.True("someone@example.com".IsValidEmailAddress().result);
    }

    /// <summary>
    /// 11 and 112 take "th" even though they end in 1 and 2, while 121 takes "st".
    /// </summary>
    [Theory]
    [InlineData(1, "1st")]
    [InlineData(2, "2nd")]
    [InlineData(3, "3rd")]
    [InlineData(11, "11th")]
    [InlineData(112, "112th")]
    [InlineData(121, "121st")]
    public void Ordinal_UsesTheTeensRuleBeforeTheLastDigit(int number, string expected)
    {
        Assert.Equal(expected, number.Ordinal());
    }

    [Fact]
    public void IdentityProvider_RoundTripsAndRejectsUnknownNames()
    {
        foreach (var provider in Enum.GetValues<IdentityProviderEnum>())
        {
            // Every enum value must come back as itself after converting to a name and back.
            Assert.Equal(provider, IdentityProviderHelpers.ConvertStringToIdentityProvider(provider.ConvertIdentityProviderToString()));
        }

        Assert.False(IdentityProviderHelpers.IsSocialIdentityProvider(IdentityProviderEnum.LocalEmail));
        Assert.True(IdentityProviderHelpers.IsSocialIdentityProvider(IdentityProviderEnum.Google));
        // An unrecognised name throws instead of mapping to a default provider.
        Assert.Throws<ArgumentOutOfRangeException>(() => IdentityProviderHelpers.ConvertStringToIdentityProvider("example.com"));
    }
}
