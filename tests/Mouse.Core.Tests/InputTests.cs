/*
 * Pins down how Mac-style keys, shortcuts and gestures become Windows key steps, how virtual-key
 * codes are looked up, and which power actions count as destructive.
 */
namespace Mouse.Core.Tests;

public class InputTests
{
    [Fact]
    public void Translate_applies_the_mac_rules_and_falls_back_to_a_chord()
    {
        // Command+Backspace becomes Shift+Home, selecting to the line start, followed by
        // Backspace.
        Assert.Equal(
            [new KeyStep.Press(Vk.Home, WinModifiers.Shift), new KeyStep.Press(Vk.Back, WinModifiers.None)],
            ShortcutTranslator.Translate(Vk.Back, KeyModifiers.Command));
        // Command with no special rule falls back to the same key with Ctrl.
        Assert.Equal([new KeyStep.Press('C', WinModifiers.Ctrl)], ShortcutTranslator.Translate('C', KeyModifiers.Command));
        // Control+Command+Q locks the screen instead of sending keys.
        Assert.Equal([new KeyStep.LockScreen()], ShortcutTranslator.Translate(Vk.Q, KeyModifiers.Control | KeyModifiers.Command));
        Assert.Equal(new KeyStep.Press(Vk.Left, WinModifiers.Ctrl | WinModifiers.Win), ShortcutTranslator.ForGesture(SystemGesture.SpaceLeft));
    }

    [Fact]
    public void Literal_locks_on_Win_L_alone()
    {
        // Only Windows alone with L locks; adding Control sends an ordinary Ctrl+Win+L press.
        Assert.Equal([new KeyStep.LockScreen()], ShortcutTranslator.Literal('L', KeyModifiers.Windows));
        Assert.Equal([new KeyStep.Press('L', WinModifiers.Ctrl | WinModifiers.Win)],
            ShortcutTranslator.Literal('L', KeyModifiers.Windows | KeyModifiers.Control));
    }

    [Fact]
    public void Vk_maps_keys_and_characters()
    {
        Assert.Equal(0x74, Vk.For(SpecialKey.F5));
        Assert.Equal((ushort)'A', Vk.ForCharacter("a"));
        // A character outside the mapped set yields null rather than a code.
        Assert.Null(Vk.ForCharacter("é"));
        Assert.True(Vk.IsExtended(Vk.Left));
        Assert.False(Vk.IsExtended('A'));
    }

    [Fact]
    public void Only_restart_shut_down_and_log_out_are_destructive()
    {
        Assert.Equal([PowerAction.LogOut, PowerAction.Restart, PowerAction.ShutDown],
            Enum.GetValues<PowerAction>().Where(action => action.IsDestructive()));
    }
}
