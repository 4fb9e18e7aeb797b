namespace Mouse.Core;

using System.Collections.Generic;

/// <summary>
/// TXT record of the service advertisement: device id, protocol version and platform.
/// </summary>
public static class Advertising
{
	public static Dictionary<string, string> Txt(string macId) => new()
	{
		[MouseProtocol.TxtMacIdKey] = macId,
		[MouseProtocol.TxtVersionKey] = MouseProtocol.Version.ToString(),
		[MouseProtocol.TxtPlatformKey] = MouseProtocol.WindowsPlatform
	};
}
