/*
 * Treats restart, shutdown and log-out as destructive power actions; every other action is not.
 */
namespace Mouse.Core;

public static class PowerActionExtensions
{
    public static bool IsDestructive(this PowerAction action) => action is PowerAction.Restart or PowerAction.ShutDown or PowerAction.LogOut;
}
