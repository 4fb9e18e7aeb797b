namespace Mouse.Core;

/// <summary>
/// Advertises the service on the local network. <see cref="DnsSdToolAdvertiser"/> does it through a process.
/// </summary>
public interface IServiceAdvertiser : IDisposable
{
	void Start(string name, int port, IReadOnlyDictionary<string, string> txt);
}
