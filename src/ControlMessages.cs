/*
 * Declares the reasons and modes used when a hello is answered or the screen is unavailable.
 */
namespace Mouse.Core;

public enum HelloMode { Resume, Pair }

public enum RejectReason { UnknownDevice, VersionMismatch, Denied, ProtocolError }

public enum ScreenUnavailableReason { Permission, Failed }
