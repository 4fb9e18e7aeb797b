namespace Mouse.Core;

using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// .NET has no Bonjour API, so the service is registered by running the dns-sd tool.
/// </summary>
public sealed class DnsSdToolAdvertiser : IServiceAdvertiser
{
	Process? process;

	public void Start(string name, int port, IReadOnlyDictionary<string, string> txt)
	{
		var startInfo = new ProcessStartInfo("dns-sd")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true
		};
		foreach (var argument in new[] { "-R", name, MouseProtocol.ServiceType, "local", port.ToString() })
			startInfo.ArgumentList.Add(argument);
		foreach (var (key, value) in txt)
			startInfo.ArgumentList.Add(key + "=" + value);

		process = Process.Start(startInfo) ?? throw new InvalidOperationException("dns-sd didn't start");
		// Output is drained so that a full pipe doesn't stall the child.
		process.OutputDataReceived += static (_, _) => { };
		process.ErrorDataReceived += static (_, _) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	public void Dispose()
	{
		try
		{
			if (process is { HasExited: false })
				process.Kill();
		}
		catch (InvalidOperationException)
		{
		}

		process?.Dispose();
		process = null;
	}
}
