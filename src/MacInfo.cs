/*
 * Describes the host with its name, screen size, power-action permission, app version and optional
 * capability and platform fields.
 */
namespace Mouse.Core;

public sealed record MacInfo(
    string Name, double ScreenWidth, double ScreenHeight,
    bool AllowsPowerActions, string AppVersion,
    bool? SupportsScreen = null, bool? SupportsKeyboard = null,
    string? Platform = null);
