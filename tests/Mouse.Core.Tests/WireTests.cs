/*
 * Fixes the JSON wire format: each message is an object with exactly one camelCase case name
 * holding its fields, unnamed values sit under "_0", enums are camelCase strings, and null
 * optionals are left out when encoding.
 */
using System.Text.Json;

namespace Mouse.Core.Tests;

public class WireTests
{
    static ClientMessage? Decode(string json) => JsonSerializer.Deserialize<ClientMessage>(json, ProtocolWire.Options);

    static string Encode(ServerMessage message) => JsonSerializer.Serialize(message, ProtocolWire.Options);

    [Fact]
    public void Decodes_each_shape_of_client_message()
    {
        Assert.Equal(new ClientMessage.Move(1.5, -2), Decode("""{"move":{"dx":1.5,"dy":-2}}"""));
        Assert.Equal(new ClientMessage.Text("hi"), Decode("""{"text":{"_0":"hi"}}"""));
        Assert.Equal(new ClientMessage.Ping(), Decode("""{"ping":{}}"""));
        Assert.Equal(new ClientMessage.Power(PowerAction.ShutDown), Decode("""{"power":{"_0":"shutDown"}}"""));
        // Modifiers travel as a number, with 1 meaning Command.
        Assert.Equal(new ClientMessage.Shortcut("c", KeyModifiers.Command), Decode("""{"shortcut":{"character":"c","modifiers":1}}"""));
        Assert.Equal(new ClientMessage.Launch("com.example"), Decode("""{"launch":{"bundleID":"com.example"}}"""));
    }

    [Fact]
    public void Encodes_server_messages_without_null_optionals()
    {
        // Optional MacInfo members left unset are omitted from the output rather than written as
        // null.
        Assert.Equal(
            """{"welcome":{"_0":{"name":"Desk","screenWidth":1920,"screenHeight":1080,"allowsPowerActions":true,"appVersion":"1.0","platform":"windows"}}}""",
            Encode(new ServerMessage.Welcome(new MacInfo("Desk", 1920, 1080, true, "1.0", Platform: "windows"))));
        Assert.Equal("""{"pong":{}}""", Encode(new ServerMessage.Pong()));
    }

    [Theory]
    [InlineData("""{"unknown":{}}""")]
    [InlineData("""{}""")]
    [InlineData("""{"ping":{},"stopScreen":{}}""")]
    public void Anything_but_one_known_case_throws(string json) => Assert.Throws<JsonException>(() => Decode(json));
}
