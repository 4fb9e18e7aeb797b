namespace Mouse.Core;

using System.Diagnostics;

/// <summary>
/// Tracks video messages that have not yet been acknowledged. Beyond MaxInFlight frames or MaxInFlightBytes
/// bytes nothing more is sent. Acks come back per frame; they also give the round-trip time.
/// </summary>
public sealed class ScreenFlow
{
	readonly object gate = new();
	readonly Dictionary<uint, (long Stamp, int Bytes)> inFlight = [];
	uint frame;
	long roundTripTicks;
	int roundTrips;

	/// <summary>Whether a new frame can be sent right now. If nothing is in flight, it always can.</summary>
	public bool CanSend
	{
		get
		{
			lock (gate)
				return inFlight.Count == 0 || (inFlight.Count < ScreenPacket.MaxInFlight && inFlight.Values.Sum(f => f.Bytes) < ScreenPacket.MaxInFlightBytes);
		}
	}

	/// <summary>Record that a message has begun sending, and issue its frame number.</summary>
	public uint Sending(int bytes)
	{
		lock (gate)
		{
			frame++;
			inFlight[frame] = (Stopwatch.GetTimestamp(), bytes);
			return frame;
		}
	}

	/// <summary>The number the next message will get.</summary>
	public uint NextFrame { get { lock (gate) return frame + 1; } }

	/// <summary>Received ack — that frame has landed.</summary>
	public void Acknowledge(uint number)
	{
		lock (gate)
		{
			if (!inFlight.Remove(number, out var flight))
				return;
			roundTripTicks += Stopwatch.GetTimestamp() - flight.Stamp;
			roundTrips++;
		}
	}

	/// <summary>
	/// Forget all frames in flight once the oldest unacknowledged one has waited longer than <paramref name="limit"/>.
	/// Without this, if acks stop coming — for example the phone closed the socket —
	/// CanSend stays false forever and video stops without any error.
	/// </summary>
	public bool ResetIfStalled(TimeSpan limit)
	{
		lock (gate)
		{
			if (inFlight.Count == 0)
				return false;
			if (Stopwatch.GetElapsedTime(inFlight.Values.Min(f => f.Stamp)) < limit)
				return false;
			inFlight.Clear();
			return true;
		}
	}

	/// <summary>Take the average round-trip time of the frames acknowledged since the last time, in milliseconds, and start over from zero.</summary>
	public double TakeRoundTripMs()
	{
		lock (gate)
		{
			var ms = roundTrips > 0 ? roundTripTicks * 1000.0 / Stopwatch.Frequency / roundTrips : 0;
			roundTripTicks = 0;
			roundTrips = 0;
			return ms;
		}
	}
}

/// <summary>
/// Scale the capture size down proportionally to fit the given maximum (never below 320×240, never up).
/// The result is rounded down to even numbers.
/// </summary>
public static class ScreenGeometry
{
	public static (int Width, int Height) Fit(int width, int height, int maxWidth, int maxHeight)
	{
		var scale = Math.Min(1.0, Math.Min((double)Math.Max(maxWidth, 320) / width, (double)Math.Max(maxHeight, 240) / height));
		return ((int)(width * scale) & ~1, (int)(height * scale) & ~1);
	}
}
