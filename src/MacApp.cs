/*
 * Describes one app with its bundle ID, name, optional PNG icon and whether it is running.
 */
namespace Mouse.Core;

public sealed record MacApp(string BundleID, string Name, byte[]? IconPNG, bool IsRunning);
