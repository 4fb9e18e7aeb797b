/*
 * Defines the messages a client sends: pointer moves and clicks, scrolling, text and key input,
 * media keys, gestures, app launch, power actions, screen-stream control and various requests.
 * Each variant is a sealed record derived from one abstract base and tagged with a string through
 * SwiftCase. Variants with one unlabeled payload map it to the JSON property "_0".
 */
namespace Mouse.Core;

public abstract record ClientMessage {
    [SwiftCase("move")]
    public sealed record Move(double Dx, double Dy) : ClientMessage;

    [SwiftCase("moveAbsolute")]
    public sealed record MoveAbsolute(double X, double Y) : ClientMessage;

    [SwiftCase("click")]
    public sealed record Click(MouseButton Button, int Count) : ClientMessage;

    [SwiftCase("button")]
    public sealed record ButtonChange(MouseButton Button, bool Down) : ClientMessage;

    [SwiftCase("scroll")]
    public sealed record Scroll(double Dx, double Dy, ScrollPhase Phase) : ClientMessage;

    [SwiftCase("text")]
    public sealed record Text([property: System.Text.Json.Serialization.JsonPropertyName("_0")] string Value) : ClientMessage {
        /// <summary>
        /// Prints only the character count so the text itself does not appear where the record is
        /// formatted or logged.
        /// </summary>
        public override string ToString() => $"Text {{ {Value.Length} characters }}";
    }

    [SwiftCase("key")]
    public sealed record Key([property: System.Text.Json.Serialization.JsonPropertyName("_0")] SpecialKey Value, KeyModifiers Modifiers) : ClientMessage;

    [SwiftCase("shortcut")]
    public sealed record Shortcut(string Character, KeyModifiers Modifiers) : ClientMessage;

    [SwiftCase("media")]
    public sealed record Media([property: System.Text.Json.Serialization.JsonPropertyName("_0")] MediaKey Value) : ClientMessage;

    [SwiftCase("gesture")]
    public sealed record Gesture([property: System.Text.Json.Serialization.JsonPropertyName("_0")] SystemGesture Value) : ClientMessage;

    [SwiftCase("launch")]
    public sealed record Launch(string BundleID) : ClientMessage;

    [SwiftCase("power")]
    public sealed record Power([property: System.Text.Json.Serialization.JsonPropertyName("_0")] PowerAction Value) : ClientMessage;

    /// <summary>
    /// Variants declared without parameters carry no payload; only their case tag identifies them.
    /// </summary>
    [SwiftCase("requestApps")]
    public sealed record RequestApps : ClientMessage;

    [SwiftCase("ping")]
    public sealed record Ping : ClientMessage;

    [SwiftCase("startScreen")]
    public sealed record StartScreen(int MaxWidth, int MaxHeight) : ClientMessage;

    [SwiftCase("stopScreen")]
    public sealed record StopScreen : ClientMessage;

    [SwiftCase("screenAck")]
    public sealed record ScreenAck(uint Frame) : ClientMessage;

    [SwiftCase("requestKeyframe")]
    public sealed record RequestKeyframe : ClientMessage;

    [SwiftCase("keyPress")]
    public sealed record KeyPress(int Code, KeyModifiers Modifiers) : ClientMessage;

    [SwiftCase("requestKeyboardLayout")]
    public sealed record RequestKeyboardLayout : ClientMessage;

    [SwiftCase("useWindowsKeys")]
    public sealed record UseWindowsKeys : ClientMessage;
}
