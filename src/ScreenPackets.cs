namespace Mouse.Core;

using System.Buffers.Binary;

/// <summary>
/// A video sample as one message — format parameter sets first (on keyframes), then the picture. Tag 1.
/// </summary>
public sealed record ScreenPacket(uint Frame, bool IsKeyframe, IReadOnlyList<byte[]> ParameterSets, byte[] Sample)
{
	/// <summary>
	/// First byte of the plaintext; tells a screen packet apart from other messages in the same ciphertext.
	/// </summary>
	public const byte Tag = 1;

	/// <summary>
	/// Number of unacknowledged frames beyond which the sender holds back.
	/// </summary>
	public const int MaxInFlight = 8;

	/// <summary>
	/// Byte upper limit on unacknowledged video. Beyond this nothing more is sent.
	/// </summary>
	public const int MaxInFlightBytes = 64 * 1024;

	public static bool IsScreenPacket(ReadOnlySpan<byte> plaintext) => plaintext.Length > 0 && plaintext[0] == Tag;

	/// <summary>
	/// tag(1) · flags(1) · frame(4) · count(1) · (length(2) · set)* · sample.
	/// </summary>
	public byte[] Encode()
	{
		var data = new byte[1 + 1 + 4 + 1 + ParameterSets.Sum(set => 2 + set.Length) + Sample.Length];
		data[0] = Tag;
		data[1] = (byte)(IsKeyframe ? 1 : 0);
		BinaryPrimitives.WriteUInt32BigEndian(data.AsSpan(2), Frame);
		data[6] = checked((byte)ParameterSets.Count);
		var at = 7;
		foreach (var set in ParameterSets)
		{
			BinaryPrimitives.WriteUInt16BigEndian(data.AsSpan(at), checked((ushort)set.Length));
			set.CopyTo(data, at + 2);
			at += 2 + set.Length;
		}

		Sample.CopyTo(data, at);
		return data;
	}

	public static ScreenPacket Decode(byte[] data)
	{
		ReadOnlySpan<byte> span = data;
		if (span.Length < 7 || span[0] != Tag)
			throw new InvalidDataException("malformed screen packet");

		var isKeyframe = (span[1] & 1) == 1;
		var frame = BinaryPrimitives.ReadUInt32BigEndian(span[2..]);
		var count = span[6];
		var at = 7;
		var sets = new List<byte[]>(count);
		for (var i = 0; i < count; i++)
		{
			if (at + 2 > span.Length)
				throw new InvalidDataException("malformed screen packet");
			var length = BinaryPrimitives.ReadUInt16BigEndian(span[at..]);
			at += 2;
			if (at + length > span.Length)
				throw new InvalidDataException("malformed screen packet");
			sets.Add(span.Slice(at, length).ToArray());
			at += length;
		}

		return new ScreenPacket(frame, isKeyframe, sets, span[at..].ToArray());
	}
}

/// <summary>
/// Splits an Annex B picture stream into NAL units and packs each access unit into a message,
/// with the parameter sets in front on keyframes.
/// </summary>
public sealed class AnnexBPacketizer
{
	IReadOnlyList<byte[]> parameterSets = [];

	/// <summary>
	/// Break an Annex B byte stream into NAL units. Both 4-byte and 3-byte start codes are recognised; zeros ahead of a start code are trimmed from the previous unit.
	/// </summary>
	public static List<ReadOnlyMemory<byte>> Split(ReadOnlyMemory<byte> stream)
	{
		var units = new List<ReadOnlyMemory<byte>>();
		ReadOnlySpan<byte> span = stream.Span;
		int start = -1, i = 0;
		while (i + 2 < span.Length)
		{
			if (span[i] == 0 && span[i + 1] == 0 && span[i + 2] == 1)
			{
				if (start >= 0)
					units.Add(stream.Slice(start, TrimZeros(span, start, i) - start));
				i += 3;
				start = i;
			}
			else
			{
				i++;
			}
		}

		if (start >= 0 && start < span.Length)
			units.Add(stream.Slice(start));
		return units.Where(u => u.Length > 0).ToList();
	}

	/// <summary>
	/// The leading zero of a 4-byte start code ends up at the end of the previous NAL unit, so strip it.
	/// </summary>
	static int TrimZeros(ReadOnlySpan<byte> span, int start, int end)
	{
		while (end > start && span[end - 1] == 0)
			end--;
		return end;
	}

	public static int NalType(ReadOnlySpan<byte> unit) => unit.Length > 0 ? unit[0] & 0x1F : -1;

	/// <summary>
	/// Pack the slice and SEI units of one access unit as length(4) · data. Null if there is no slice (SPS/PPS only).
	/// </summary>
	public ScreenPacket? Packetize(ReadOnlyMemory<byte> accessUnit, uint frame)
	{
		var units = Split(accessUnit);
		var sps = units.Where(u => NalType(u.Span) == 7).Select(u => u.ToArray()).ToList();
		var pps = units.Where(u => NalType(u.Span) == 8).Select(u => u.ToArray()).ToList();
		if (sps.Count > 0 && pps.Count > 0)
			parameterSets = [.. sps, .. pps];
		var video = units.Where(u =>
		{
			int t = NalType(u.Span);
			return t >= 1 && t <= 6;  // slice, SEI
		}).ToList();
		if (!video.Any(u => { int t = NalType(u.Span); return t >= 1 && t <= 5; }))
			return null;

		var keyframe = video.Any(u => NalType(u.Span) == 5);
		var sample = new byte[video.Sum(u => 4 + u.Length)];
		var at = 0;
		foreach (var u in video)
		{
			BinaryPrimitives.WriteUInt32BigEndian(sample.AsSpan(at), (uint)u.Length);
			u.Span.CopyTo(sample.AsSpan(at + 4));
			at += 4 + u.Length;
		}

		return new ScreenPacket(frame, keyframe, keyframe ? parameterSets : [], sample);
	}

	/// <summary>
	/// Break an H.264 Annex B byte stream into access units. A new unit starts at a non-picture NAL (SEI to AUD) or at the first slice of a picture, once the current unit holds a picture.
	/// </summary>
	public static List<byte[]> AccessUnits(byte[] stream)
	{
		List<byte[]> result = [];
		List<ReadOnlyMemory<byte>> current = [];
		var hasPicture = false;
		void Flush()
		{
			if (current.Count == 0)
				return;
			using var buffer = new MemoryStream();
			foreach (var unit in current)
			{
				buffer.Write([0, 0, 0, 1]);
				buffer.Write(unit.Span);
			}

			result.Add(buffer.ToArray());
			current.Clear();
			hasPicture = false;
		}

		foreach (var unit in Split(stream))
		{
			var type = NalType(unit.Span);
			var first = type is >= 1 and <= 5 && unit.Length > 1 && (unit.Span[1] & 0x80) != 0;
			if (hasPicture && (type is >= 6 and <= 9 || first))
				Flush();
			current.Add(unit);
			if (type is >= 1 and <= 5)
				hasPicture = true;
		}

		Flush();
		return result;
	}
}
