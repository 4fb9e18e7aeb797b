/*
 * Defines the kinds of step a translated shortcut can produce: a plain key chord, minimizing a
 * window, or locking the screen.
 */
namespace Mouse.Core;

public abstract record KeyStep
{
    // Ordinary chord with optional modifiers (low-level fallback).
    public sealed record Press(ushort Vk, WinModifiers Modifiers) : KeyStep;
    public sealed record MinimizeWindow : KeyStep;
    public sealed record LockScreen : KeyStep;
}
