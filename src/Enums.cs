/*
 * Declares the values used for input and control: mouse buttons, scroll phases, power actions,
 * special and media keys, system gestures, keyboard layouts, and two flag sets of modifier keys
 * whose bits combine.
 */
namespace Mouse.Core;

public enum MouseButton { Left, Right, Middle }

public enum ScrollPhase { Began, Changed, Ended, MomentumBegan, Momentum, MomentumEnded }

public enum PowerAction { Lock, DisplaySleep, Sleep, LogOut, Restart, ShutDown }

public enum SpecialKey
{
	ReturnKey, Tab, Space, Delete, ForwardDelete, Escape,
	Left, Right, Up, Down, Home, End, PageUp, PageDown,
	F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
}

public enum MediaKey
{
	PlayPause, Next, Previous, VolumeUp, VolumeDown, Mute, BrightnessUp, BrightnessDown
}

public enum SystemGesture
{
	MissionControl, AppExpose, SpaceLeft, SpaceRight, ShowDesktop
}

public enum KeyboardKind { Ansi, Iso, Jis }

/// <summary>
/// Modifier keys on the Windows side.
/// </summary>
[Flags]
public enum WinModifiers { None = 0, Ctrl = 1, Alt = 2, Shift = 4, Win = 8 }

/// <summary>
/// Modifier keys of a shortcut.
/// </summary>
[Flags]
public enum KeyModifiers
{
	None = 0,
	/// <summary>
	/// Each modifier has its own bit, so a set of modifiers is their OR; for example Command |
	/// Shift is 1 + 8 = 9.
	/// </summary>
	Command = 1 << 0,
	Option = 1 << 1,
	Control = 1 << 2,
	Shift = 1 << 3,
	Windows = 1 << 4
}
