/*
 * Runs the advertiser against a stub dns-sd tool, browsing with the same stub to check that the
 * service appears with its TXT record after Start and is gone after Dispose.
 */
using System.Diagnostics;

namespace Mouse.Core.Tests;

public class AdvertiserTests
{
    static readonly string Stubs = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../../stubs"));

    static string Browse()
    {
        var startInfo = new ProcessStartInfo(Path.Combine(Stubs, "dns-sd"), ["-B", MouseProtocol.ServiceType]) { RedirectStandardOutput = true };
        using var process = Process.Start(startInfo)!;
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    [Fact]
    public void Registration_is_held_until_dispose()
    {
        // Prepends the stubs to PATH for the whole test process, so a dns-sd found through PATH is
        // the stub.
        Environment.SetEnvironmentVariable("PATH", Stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        var name = $"Desk {Guid.NewGuid():N}";
        var advertiser = new DnsSdToolAdvertiser();
        advertiser.Start(name, 52000, Advertising.Txt("abc"));
        // Polls for up to ten seconds; the browse line carries the port and the id, v and os TXT
        // entries.
        Assert.True(SpinWait.SpinUntil(() => Browse().Contains($"{name}\t52000 id=abc v=2 os=windows"), TimeSpan.FromSeconds(10)));

        advertiser.Dispose();
        Assert.True(SpinWait.SpinUntil(() => !Browse().Contains(name), TimeSpan.FromSeconds(10)));
    }
}
