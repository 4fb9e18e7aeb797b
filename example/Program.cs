// Advertises the service as NAME with ID on PORT, then reads client messages from standard input,
// one JSON message a line, and prints what the library makes of each.
// Usage: dotnet run --project example -- NAME ID PORT
using System.Text.Json;
using Mouse.Core;

if (args.Length != 3 || !int.TryParse(args[2], out var port))
{
    Console.Error.WriteLine("usage: Mouse.Core.Example NAME ID PORT");
    return 2;
}

using var advertiser = new DnsSdToolAdvertiser();
advertiser.Start(args[0], port, Advertising.Txt(args[1]));
var scroll = new ScrollConverter();

while (Console.ReadLine() is { } line)
{
    try
    {
        var message = JsonSerializer.Deserialize<ClientMessage>(line, ProtocolWire.Options);
        Console.WriteLine(message switch
        {
            ClientMessage.Key key => Steps(ShortcutTranslator.Translate(Vk.For(key.Value), key.Modifiers)),
            ClientMessage.Shortcut shortcut => Vk.ForCharacter(shortcut.Character) is { } vk
                ? Steps(ShortcutTranslator.Translate(vk, shortcut.Modifiers))
                : $"no key for '{shortcut.Character}'",
            ClientMessage.KeyPress press => Steps(ShortcutTranslator.Literal((ushort)press.Code, press.Modifiers)),
            ClientMessage.Gesture gesture => Steps([ShortcutTranslator.ForGesture(gesture.Value)]),
            ClientMessage.Scroll wheel => $"wheel {scroll.Convert(wheel.Dx, wheel.Dy, wheel.Phase)}",
            ClientMessage.Power power => $"{power.Value} is {(power.Value.IsDestructive() ? "" : "not ")}destructive",
            ClientMessage.Ping => JsonSerializer.Serialize<ServerMessage>(new ServerMessage.Pong(), ProtocolWire.Options),
            _ => message,
        });
    }
    catch (JsonException error)
    {
        Console.WriteLine($"error: {error.Message}");
    }
}

return 0;

static string Steps(IReadOnlyList<KeyStep> steps) => string.Join(", then ", steps);
