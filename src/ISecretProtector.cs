namespace Mouse.Core;

/// <summary>
/// Protect/Unprotect of the pairing secret at rest.
/// </summary>
public interface ISecretProtector
{
	byte[] Protect(byte[] secret);
	byte[] Unprotect(byte[] stored);
}
