/*
 * Holds the Windows virtual-key codes that the translator needs and maps app-level keys and typed
 * characters onto them. For turns a SpecialKey into its code. ForCharacter does the same for a
 * one-character string. IsExtended and IsArrow classify a code for callers that build input events
 * or choose a shortcut rule.
 */
namespace Mouse.Core;

public static class Vk
{
    public const ushort Back = 0x08, Tab = 0x09, Return = 0x0D, Escape = 0x1B, Space = 0x20;
    public const ushort PageUp = 0x21, PageDown = 0x22;
    public const ushort End = 0x23, Home = 0x24;
    public const ushort Left = 0x25, Up = 0x26, Right = 0x27, Down = 0x28;
    public const ushort Insert = 0x2D, Delete = 0x2E;
    public const ushort LWin = 0x5B, RWin = 0x5C;
    public const ushort Divide = 0x6F;
    public const ushort NumLock = 0x90;
    public const ushort F1 = 0x70, F4 = 0x73, F11 = 0x7A;
    public const ushort LShift = 0xA0, LControl = 0xA2, RControl = 0xA3, LMenu = 0xA4, RMenu = 0xA5;
    public const ushort VolumeMute = 0xAD, VolumeDown = 0xAE, VolumeUp = 0xAF;
    public const ushort MediaNext = 0xB0, MediaPrevious = 0xB1, MediaStop = 0xB2, MediaPlayPause = 0xB3;
    public const ushort OemPlus = 0xBB, OemMinus = 0xBD;

    /// <summary>
    /// Letter and digit codes equal the uppercase ASCII value of the character, so they are written
    /// as character casts.
    /// </summary>
    public const ushort D = (ushort)'D', F = (ushort)'F', H = (ushort)'H', M = (ushort)'M';
    public const ushort Q = (ushort)'Q', S = (ushort)'S', Y = (ushort)'Y', Z = (ushort)'Z';
    public const ushort Digit3 = (ushort)'3', Digit4 = (ushort)'4', Digit5 = (ushort)'5';

    /// <summary>
    /// Delete maps to Back and ForwardDelete maps to Delete. Every value not listed takes the last
    /// arm, which assumes the function keys follow F1 in order within SpecialKey. A key three past
    /// F1 gives 0x70 + 3 = 0x73, which is F4.
    /// </summary>
    public static ushort For(SpecialKey key) => key switch
    {
        SpecialKey.ReturnKey => Return,
        SpecialKey.Tab => Tab,
        SpecialKey.Space => Space,
        SpecialKey.Delete => Back,
        SpecialKey.ForwardDelete => Delete,
        SpecialKey.Escape => Escape,
        SpecialKey.Left => Left,
        SpecialKey.Right => Right,
        SpecialKey.Up => Up,
        SpecialKey.Down => Down,
        SpecialKey.Home => Home,
        SpecialKey.End => End,
        SpecialKey.PageUp => PageUp,
        SpecialKey.PageDown => PageDown,
        _ => (ushort)(F1 + ((int)key - (int)SpecialKey.F1)),
    };

    /// <summary>
    /// True for keys on the enhanced block of the keyboard, which Windows input marks as extended:
    /// right Ctrl and Alt, Insert, Delete, the Win keys, numpad divide, NumLock, the navigation and
    /// arrow cluster, and the 0xAD–0xB7 media range.
    /// </summary>
    public static bool IsExtended(ushort vk) => vk switch
    {
        Insert or Delete or LWin or RWin or Divide or NumLock or RControl or RMenu => true,
        >= PageUp and <= Down => true,       // PgUp PgDn End Home arrows
        >= VolumeMute and <= 0xB7 => true,   // volume, media and launch keys
        _ => false,
    };

    /// <summary>
    /// True only for 0x25–0x28, the four arrow keys in Left, Up, Right, Down order.
    /// </summary>
    public static bool IsArrow(ushort vk) => vk is >= Left and <= Down;

    /// <summary>
    /// Returns null for an empty or multi-character string and for any character without a mapping
    /// here. Lowercase letters are uppercased because the letter codes are uppercase ASCII. '=' and
    /// '+' share OemPlus because they are one physical key.
    /// </summary>
    public static ushort? ForCharacter(string character)
    {
        if (character.Length != 1) return null;
        char c = character[0];
        return c switch
        {
            >= 'a' and <= 'z' => (ushort)char.ToUpperInvariant(c),
            >= 'A' and <= 'Z' => (ushort)c,
            >= '0' and <= '9' => (ushort)c,
            '=' or '+' => OemPlus,
            '-' => OemMinus,
            ' ' => Space,
            _ => null,
        };
    }
}
