using System.Collections.Generic;

namespace Mouse.Core;

/// <summary>
/// What one key types under the three modifier states the remote keyboard draws: the base
/// off-state, shift-only, and option-only.
/// </summary>
public sealed record KeyLabel(string Base, string Shift, string Option);

/// <summary>
/// A keyboard layout reduced to what must be drawn on a remote keyboard overlay: for each
/// physical key (its macOS virtual keycode), the three labels under the three modifier states.
/// </summary>
public sealed record KeyboardLabels(KeyboardKind Kind, Dictionary<int, KeyLabel> Keys);
