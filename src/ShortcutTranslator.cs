/*
 * Rewrites Mac-style shortcuts and trackpad gestures into Windows key steps. Translate tries a
 * fixed series of shortcut rules in order and falls back to a plain chord built by Map. Literal
 * skips those rules and sends the key as pressed. ForGesture gives one chord per system gesture.
 * Most results are one step, but ⌘⌫ becomes two, and the caller must send them in list order.
 */
using System.Collections.Generic;

namespace Mouse.Core;

public static class ShortcutTranslator
{
    /// <summary>
    /// Command and Control both collapse to Ctrl, and the Windows flag is ignored here. Callers
    /// that need Win add it themselves.
    /// </summary>
    public static WinModifiers Map(KeyModifiers modifiers)
    {
        var mods = WinModifiers.None;
        if (modifiers.HasFlag(KeyModifiers.Command) || modifiers.HasFlag(KeyModifiers.Control)) mods |= WinModifiers.Ctrl;
        if (modifiers.HasFlag(KeyModifiers.Option)) mods |= WinModifiers.Alt;
        if (modifiers.HasFlag(KeyModifiers.Shift)) mods |= WinModifiers.Shift;
        return mods;
    }

    /// <summary>
    /// Vk has no constant for L, so Literal keeps its own for the lock check.
    /// </summary>
    private const ushort L = (ushort)'L';

    // The stroke is emitted as is with the mapped modifiers; a Windows
    // modifier rides along as the Win flag.
    public static IReadOnlyList<KeyStep> Literal(ushort vk, KeyModifiers modifiers)
    {
        // Win+Ctrl+L, for example, stays a Press with Ctrl and Win set.
        var mods = Map(modifiers);
        if (modifiers.HasFlag(KeyModifiers.Windows))
        {
            // Win+L (optionally with Shift) locks the screen; any other
            // modifier keeps it a real chord.
            if (vk == L && (mods & ~WinModifiers.Shift) == WinModifiers.None)
                return new[] { (KeyStep)new KeyStep.LockScreen() };
            mods |= WinModifiers.Win;
        }
        return new[] { (KeyStep)new KeyStep.Press(vk, mods) };
    }

    /// <summary>
    /// The first matching rule wins, so the order of checks decides overlapping cases. Anything
    /// unmatched, such as ⌘C, falls through to the chord built by Map (Ctrl+C).
    /// </summary>
    public static IReadOnlyList<KeyStep> Translate(ushort vk, KeyModifiers modifiers)
    {
        KeyStep Press(ushort key, WinModifiers mods) => new KeyStep.Press(key, mods);

        bool cmd = modifiers.HasFlag(KeyModifiers.Command);
        bool opt = modifiers.HasFlag(KeyModifiers.Option);
        bool ctrl = modifiers.HasFlag(KeyModifiers.Control);
        bool shift = modifiers.HasFlag(KeyModifiers.Shift);
        var sh = shift ? WinModifiers.Shift : WinModifiers.None;

        // Cmd+Space / Tab / Esc
        if (vk == Vk.Space && cmd && !opt && !ctrl && !shift) return new[] { Press(Vk.S, WinModifiers.Win) };
        // Shift is kept so that ⇧⌘Tab becomes Shift+Alt+Tab, which cycles backward.
        if (vk == Vk.Tab && cmd && !opt && !ctrl) return new[] { Press(Vk.Tab, WinModifiers.Alt | sh) };
        // ⌘⌥Esc becomes Ctrl+Shift+Esc.
        if (vk == Vk.Escape && cmd && opt) return new[] { Press(Vk.Escape, WinModifiers.Ctrl | WinModifiers.Shift) };

        if (Vk.IsArrow(vk))
        {
            // ⌘← gives Home and ⌘→ gives End. ⌘↑ gives Ctrl+Home and ⌘↓ gives Ctrl+End. Shift
            // rides along to extend the selection.
            if (cmd && !opt && !ctrl)
                return new[] { Press(vk == Vk.Left ? Vk.Home : vk == Vk.Right ? Vk.End : vk == Vk.Up ? Vk.Home : Vk.End,
                    (vk is Vk.Up or Vk.Down ? WinModifiers.Ctrl : WinModifiers.None) | sh) };
            if (opt && !cmd && !ctrl) return new[] { Press(vk, WinModifiers.Ctrl | sh) };    // word move
            // ⌃ arrows are Spaces (Mission Control), desktop switching.
            if (ctrl && !cmd && !opt && !shift)
                return vk is Vk.Left or Vk.Right
                    ? new[] { Press(vk, WinModifiers.Ctrl | WinModifiers.Win) }
                    : new[] { Press(Vk.Tab, WinModifiers.Win) };   // Up / Down = Mission Control
        }

        // Ctrl+Back skips this block and reaches the plain-chord fallback.
        if (vk == Vk.Back && !ctrl)
        {
            // ⌥⌫ deletes the word behind the cursor (Ctrl+Back).
            if (opt && !cmd && !ctrl) return new[] { Press(Vk.Back, WinModifiers.Ctrl) };
            // macOS ⌘⌫ deletes to line start: select to Home, then delete.
            if (cmd && !opt) return new KeyStep[]
            {
                Press(Vk.Home, WinModifiers.Shift),
                Press(Vk.Back, WinModifiers.None),
            };
        }
        // ⌥ with forward delete removes the word after the cursor.
        if (vk == Vk.Delete && opt && !cmd && !ctrl) return new[] { Press(Vk.Delete, WinModifiers.Ctrl) };

        // Only Command without Option reaches these cases. Combinations without a matching case
        // fall through to the plain chord.
        if (cmd && !opt)
        {
            bool plainMod = !ctrl && !shift;
            switch (vk)
            {
                // ⌘Q closes the window with Alt+F4.
                case Vk.Q when plainMod: return new[] { Press(Vk.F4, WinModifiers.Alt) };
                case Vk.Q when ctrl && !shift: return new[] { new KeyStep.LockScreen() };        // ⌃⌘Q
                // ⌘H and ⌘M both minimize the window.
                case Vk.H when plainMod: case Vk.M when plainMod: return new[] { new KeyStep.MinimizeWindow() };  // ⌘H
                case Vk.F when ctrl && !shift: return new[] { Press(Vk.F11, WinModifiers.None) }; // fullscreen
                // ⇧⌘3, ⇧⌘4 and ⇧⌘5 all open the Windows snipping chord, Win+Shift+S.
                case Vk.Digit3 or Vk.Digit4 or Vk.Digit5 when shift && !ctrl:
                    return new[] { Press(Vk.S, WinModifiers.Shift | WinModifiers.Win) };  // screenshots
                // ⇧⌘Z (redo) becomes Ctrl+Y.
                case Vk.Z when shift && !ctrl: return new[] { Press(Vk.Y, WinModifiers.Ctrl) };  // ⇧⌘Z
            }
        }

        return new[] { Press(vk, Map(modifiers)) };
    }

    /// <summary>
    /// Each gesture maps to exactly one chord.
    /// </summary>
    public static KeyStep ForGesture(SystemGesture gesture) => gesture switch
    {
        SystemGesture.MissionControl => new KeyStep.Press(Vk.Tab, WinModifiers.Win),
        SystemGesture.AppExpose => new KeyStep.Press(Vk.Tab, WinModifiers.Ctrl | WinModifiers.Alt),
        SystemGesture.SpaceLeft => new KeyStep.Press(Vk.Left, WinModifiers.Ctrl | WinModifiers.Win),
        SystemGesture.SpaceRight => new KeyStep.Press(Vk.Right, WinModifiers.Ctrl | WinModifiers.Win),
        // ShowDesktop and any unknown value: Win+D.
        _ => new KeyStep.Press(Vk.D, WinModifiers.Win),
    };
}
