/*
 * Maps the wire protocol's messages to and from the JSON that Swift's synthesized Codable writes
 * for enums with associated values. Each case is a nested record tagged with SwiftCaseAttribute.
 * SwiftCaseConverter finds these records by reflection and wraps each one's fields under its case
 * name. Serializer calls given ProtocolWire.Options read and write that wrapped form for
 * ClientMessage and ServerMessage.
 */
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Mouse.Core;

public abstract record ServerMessage
{
    /// <summary>
    /// The "_0" key matches what Swift gives an unlabeled associated value, so a welcome reads as
    /// {"welcome":{"_0":{...}}}.
    /// </summary>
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
    /// <summary>
    /// Protect and Unprotect hand back the array they receive, so the stored bytes equal the
    /// secret.
    /// </summary>
    public byte[] Protect(byte[] secret)
    {
        return secret;
    }

    public byte[] Unprotect(byte[] stored)
    {
        return stored;
    }
}

/// <summary>
/// Names the case of a Swift enum with associated values that a nested record stands for.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class SwiftCaseAttribute(string name) : Attribute
{
    public string Name { get; } = name;
}

/// <summary>
/// The JSON that Swift's synthesized Codable gives an enum with associated values: one property,
/// the case name, holding an object of the case's fields, as in {"move":{"dx":1.5,"dy":-2}}.
/// </summary>
public sealed class SwiftCaseConverter<T> : JsonConverter<T> where T : class
{
    /// <summary>
    /// Built once for each closed T on first use. A nested subclass without SwiftCaseAttribute, or
    /// two subclasses sharing a name, makes this throw.
    /// </summary>
    static readonly Dictionary<string, Type> Cases = typeof(T).GetNestedTypes()
        .Where(type => type.IsSubclassOf(typeof(T)))
        .ToDictionary(type => type.GetCustomAttribute<SwiftCaseAttribute>()!.Name);

    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (reader.TokenType != JsonTokenType.StartObject || !reader.Read() || reader.TokenType != JsonTokenType.PropertyName)
            throw new JsonException($"a {typeof(T).Name} needs one case property");
        var name = reader.GetString()!;
        if (!Cases.TryGetValue(name, out var type))
            throw new JsonException($"unknown {typeof(T).Name} case '{name}'");
        // Steps onto the case's value. Deserialize then leaves the reader on that value's last
        // token, so the next Read must land on the outer EndObject, which rejects a second case
        // property.
        reader.Read();
        var message = JsonSerializer.Deserialize(ref reader, type, options) as T
            ?? throw new JsonException($"case '{name}' has no fields object");
        if (!reader.Read() || reader.TokenType != JsonTokenType.EndObject)
            throw new JsonException($"a {typeof(T).Name} needs one case property");
        return message;
    }

    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
        writer.WriteStartObject();
        writer.WritePropertyName(value.GetType().GetCustomAttribute<SwiftCaseAttribute>()!.Name);
        // Passing the concrete type means the converter for T does not match again, so the
        // record's own fields are written without recursion.
        JsonSerializer.Serialize(writer, value, value.GetType(), options);
        writer.WriteEndObject();
    }
}

/// <summary>
/// The JSON options of the wire messages: camelCase fields and enum values, KeyModifiers as its
/// integer, null optionals left out.
/// </summary>
public static class ProtocolWire
{
    public static readonly JsonSerializerOptions Options = new()
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        Converters =
        {
            new JsonNumberEnumConverter<KeyModifiers>(),
            new JsonStringEnumConverter(JsonNamingPolicy.CamelCase),
            new SwiftCaseConverter<ClientMessage>(),
            new SwiftCaseConverter<ServerMessage>(),
        },
    };
}
