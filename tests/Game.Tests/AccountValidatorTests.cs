using Xunit;

public class AccountValidatorTests
{
    [Fact]
    public void AccountNamesWithReservedCharactersAreRefused()
    {
        Assert.True(AccountValidator.IsValidAccount("player_01@mail"));
        Assert.False(AccountValidator.IsValidAccount("a#b"));
        Assert.False(AccountValidator.IsValidAccount("name?"));
    }
}
