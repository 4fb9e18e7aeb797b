namespace Mouse.Core;

/// <summary>
/// A cursor sprite and its hotspot in point coordinates.
/// </summary>
public sealed record CursorShape(byte[] Png, double Width, double Height, double HotSpotX, double HotSpotY);
