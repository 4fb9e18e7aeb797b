using System.Text.Json.Serialization;

namespace Mouse.Core;

public abstract record ServerMessage
{
    [SwiftCase("welcome")]
    public sealed record Welcome([property: JsonPropertyName("_0")] MacInfo Value) : ServerMessage;

    [SwiftCase("apps")]
    public sealed record Apps([property: JsonPropertyName("_0")] MacApp[] Value) : ServerMessage;

    [SwiftCase("notice")]
    public sealed record Notice([property: JsonPropertyName("_0")] string Value) : ServerMessage;

    [SwiftCase("pong")]
    public sealed record Pong : ServerMessage;

    [SwiftCase("screenStarted")]
    public sealed record ScreenStarted(int Width, int Height) : ServerMessage;

    [SwiftCase("screenUnavailable")]
    public sealed record ScreenUnavailable([property: JsonPropertyName("_0")] ScreenUnavailableReason Reason) : ServerMessage;

    [SwiftCase("cursor")]
    public sealed record Cursor(double X, double Y, long Applied) : ServerMessage;

    [SwiftCase("cursorShape")]
    public sealed record PointerShape([property: JsonPropertyName("_0")] CursorShape Value) : ServerMessage;

    [SwiftCase("keyboardLayout")]
    public sealed record KeyboardLayout([property: JsonPropertyName("_0")] KeyboardLabels Value) : ServerMessage;
}

public sealed class PlainSecretProtector : ISecretProtector
{
    public byte[] Protect(byte[] secret)
    {
        return secret;
    }

    public byte[] Unprotect(byte[] stored)
    {
        return stored;
    }
}
