/*
 * Covers the screen-sharing pieces: BGRA to NV12 conversion with scaling, splitting an Annex B
 * stream into access units, packetizing them with parameter sets ahead of keyframes, the packet
 * wire format, the in-flight frame window, and fitting a capture size into bounds.
 */
namespace Mouse.Core.Tests;

public class ScreenTests
{
    /// <summary>
    /// Pins the BGRA array so the pointer-based converter can read it; the stride is four bytes per
    /// source pixel.
    /// </summary>
    static unsafe byte[] ToNv12(byte[] bgra, int sourceWidth, int sourceHeight, int width, int height)
    {
        var nv12 = new byte[Nv12Converter.BufferSize(width, height)];
        fixed (byte* source = bgra)
            Nv12Converter.Convert(source, sourceWidth, sourceHeight, sourceWidth * 4, nv12, width, height);
        return nv12;
    }

    [Theory]
    [InlineData(255, 255, 255, 235, 128, 128)]
    [InlineData(0, 0, 255, 63, 102, 240)]
    public void Solid_colour_gives_its_BT709_limited_range_values(byte blue, byte green, byte red, byte y, byte u, byte v)
    {
        var bgra = Enumerable.Range(0, 4 * 2 * 2).SelectMany(_ => new[] { blue, green, red, (byte)255 }).ToArray();
        // A 4×4 frame gives 16 luma bytes followed by four interleaved U,V pairs, one per 2×2
        // block; white maps to 235, 128, 128.
        Assert.Equal([.. Enumerable.Repeat(y, 16), .. Enumerable.Repeat(new[] { u, v }, 4).SelectMany(pair => pair)],
            ToNv12(bgra, 4, 4, 4, 4));
    }

    [Fact]
    public void Scaling_down_samples_the_centre_of_each_destination_pixel()
    {
        // Greys 0, 100, 200, 250 halved: the centres fall between pixels 0 and 1 (grey 50) and 2 and 3 (grey 225).
        byte[] row = [.. new byte[] { 0, 100, 200, 250 }.SelectMany(grey => new byte[] { grey, grey, grey, 255 })];
        var nv12 = ToNv12([.. row, .. row], 4, 2, 2, 2);
        // Only the luma plane is checked: limited range gives 16 + 50 × 219/255 ≈ 59 and 16 + 225
        // × 219/255 ≈ 209.
        Assert.Equal([59, 209, 59, 209], nv12[..4]);
    }

    [Fact]
    public unsafe void A_small_buffer_throws()
    {
        var bgra = new byte[16];
        fixed (byte* source = bgra)
        {
            // A fixed local cannot be captured by a lambda, so it is copied first.
            var pointer = source;
            // A 2×2 frame needs four luma bytes plus one chroma pair, so five bytes is too small.
            Assert.Throws<ArgumentException>(() => Nv12Converter.Convert(pointer, 2, 2, 8, new byte[5], 2, 2));
        }
    }

    static readonly byte[] Sps = [0x67, 0x42], Pps = [0x68, 0xCE], Idr = [0x65, 0x88, 1], IdrRest = [0x65, 0x00, 2], Slice = [0x41, 0x9A, 3];

    /// <summary>
    /// Puts a four-byte start code before each unit, as in an Annex B stream.
    /// </summary>
    static byte[] Stream(params byte[][] units) => [.. units.SelectMany(unit => new byte[] { 0, 0, 0, 1 }.Concat(unit))];

    [Fact]
    public void Access_units_start_at_parameter_sets_and_at_a_first_slice()
    {
        var units = AnnexBPacketizer.AccessUnits(Stream(Sps, Pps, Idr, IdrRest, Slice, Sps, Pps, Idr));
        // IdrRest stays with the Idr before it, while Slice and the second Sps each open a new
        // unit.
        Assert.Equal([Stream(Sps, Pps, Idr, IdrRest), Stream(Slice), Stream(Sps, Pps, Idr)], units);
    }

    [Fact]
    public void Packetize_puts_parameter_sets_in_front_of_the_keyframe_alone()
    {
        var packetizer = new AnnexBPacketizer();
        // Parameter sets alone produce no packet; they are held for the next keyframe.
        Assert.Null(packetizer.Packetize(Stream(Sps, Pps), 1));

        var keyframe = packetizer.Packetize(Stream(Idr, IdrRest), 2)!;
        Assert.True(keyframe.IsKeyframe);
        Assert.Equal([Sps, Pps], keyframe.ParameterSets);
        // Each start code is replaced by the unit's four-byte big-endian length, three here.
        Assert.Equal([0, 0, 0, 3, .. Idr, 0, 0, 0, 3, .. IdrRest], keyframe.Sample);

        var next = packetizer.Packetize(Stream(Slice), 3)!;
        Assert.False(next.IsKeyframe);
        Assert.Empty(next.ParameterSets);
    }

    [Fact]
    public void Screen_packet_survives_encode_and_decode()
    {
        var data = new ScreenPacket(7, true, [Sps, Pps], Idr).Encode();
        var packet = ScreenPacket.Decode(data);
        Assert.Equal((7u, true), (packet.Frame, packet.IsKeyframe));
        Assert.Equal(Idr, packet.Sample);
        Assert.Equal([Sps, Pps], packet.ParameterSets);
        // Nine bytes is a truncated packet and must be rejected.
        Assert.Throws<InvalidDataException>(() => ScreenPacket.Decode(data[..9]));
    }

    [Fact]
    public void Flow_holds_back_at_MaxInFlight_until_an_ack_or_a_stall_reset()
    {
        var flow = new ScreenFlow();
        var first = flow.Sending(100);
        for (var i = 1; i < ScreenPacket.MaxInFlight; i++)
            flow.Sending(100);
        // MaxInFlight unacknowledged sends close the window; acknowledging the first frame reopens
        // one slot.
        Assert.False(flow.CanSend);
        flow.Acknowledge(first);
        Assert.True(flow.CanSend);

        flow.Sending(100);
        // A one-hour threshold is not reached, while zero counts as stalled and clears the window.
        Assert.False(flow.ResetIfStalled(TimeSpan.FromHours(1)));
        Assert.True(flow.ResetIfStalled(TimeSpan.Zero));
        Assert.True(flow.CanSend);
    }

    [Fact]
    public void Fit_keeps_the_aspect_never_scales_up_and_rounds_down_to_even()
    {
        Assert.Equal((1280, 720), ScreenGeometry.Fit(2560, 1440, 1280, 1280));
        Assert.Equal((800, 600), ScreenGeometry.Fit(800, 600, 1920, 1080));
        // A 100×100 bound still yields 320×180 rather than a size inside the bound.
        Assert.Equal((320, 180), ScreenGeometry.Fit(1920, 1080, 100, 100));
        // 1001×751 fits unscaled, then each side drops to the even number below.
        Assert.Equal((1000, 750), ScreenGeometry.Fit(1001, 751, 4000, 4000));
    }
}
