namespace Mouse.Core;

/// <summary>
/// Protocol constants: version, service type, TXT record keys and the frame size limit.
/// </summary>
public static class MouseProtocol
{
	public const int Version = 2;
	public const string ServiceType = "_obmevelmouse._tcp";
	public const string TxtMacIdKey = "id";
	public const string TxtVersionKey = "v";
	public const string TxtPlatformKey = "os";
	public const string WindowsPlatform = "windows";
	public const int MaxFrameLength = 8 * 1024 * 1024;
}

/// <summary>
/// Fixed labels for the server, the client and the pairing confirmations.
/// </summary>
static class Labels
{
	public const string Server = "mouse-server";
	public const string Client = "mouse-client";
	public const string PhoneConfirm = "mouse-pair-phone";
	public const string MacConfirm = "mouse-pair-mac";
}
