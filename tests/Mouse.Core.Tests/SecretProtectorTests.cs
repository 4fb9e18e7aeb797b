/*
 * Checks that the plain protector's Unprotect returns exactly the bytes given to Protect.
 */
namespace Mouse.Core.Tests;

public class SecretProtectorTests
{
    [Fact]
    public void Plain_secret_protector_gives_the_secret_back()
    {
        var protector = new PlainSecretProtector();
        Assert.Equal([1, 2, 3], protector.Unprotect(protector.Protect([1, 2, 3])));
    }
}
