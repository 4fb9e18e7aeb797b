namespace Mouse.Core;

/// <summary>
/// BGRA → NV12 with bilinear scaling and BT.709 limited range, on the CPU.
/// Rows are converted in pairs, in parallel.
/// </summary>
public static class Nv12Converter
{
	public static int BufferSize(int width, int height) => width * height * 3 / 2;

    /// <summary>
    /// Source positions are precomputed in 8.8 fixed point, once per row and column. <c>(d + 0.5) * scale − 0.5</c>
    /// maps the centre of the destination pixel into the source, clamped to 0 … size − 1.
    /// </summary>
    // ReSharper disable once SuggestBaseTypeForParameter, IdentifierTypo
    public static unsafe void Convert(byte* source, int sourceWidth, int sourceHeight,
	    int sourceStride, byte[] nv12, int width, int height)
    {
        if (nv12.Length < BufferSize(width, height))
	        throw new ArgumentException("buffer too small", nameof(nv12));

        var xs = Positions(sourceWidth, width);
        var ys = Positions(sourceHeight, height);
        var sourcePointer = (nint)source;
        fixed (byte* destination = nv12)
        {
	        var destinationPointer = (nint)destination;
	        // Parallel.For returns only when all rows are done, so nv12 stays pinned throughout.
	        Parallel.For(0, height / 2, pair =>
	        {
		        var source = (byte*)sourcePointer;
		        var destination = (byte*)destinationPointer;
		        var luma = destination;
		        var chroma = destination + (width * height);

		        Span<int> red = stackalloc int[4], green = stackalloc int[4], blue = stackalloc int[4];
		        for (var dx = 0; dx < width; dx += 2)
		        {
			        for (var dy = 0; dy < 2; dy++)
			        {
				        // Chroma is the average of the 2×2 block.
				        var row = pair * 2 + dy;
				        for (var i = 0; i < 2; i++)
				        {
					        Sample(source, sourceStride, xs[dx + i], ys[row],
						        out var redValue, out var greenValue, out var blueValue);
					        var index = dy * 2 + i;
					        red[index] = redValue;
					        green[index] = greenValue;
					        blue[index] = blueValue;
					        luma[row * width + dx + i] = (byte)((11966 * redValue + 40254 * greenValue
															 + 4064 * blueValue + 32768 + (16 << 16)) >> 16);
				        }
			        }

			        var averageRed = (red[0] + red[1] + red[2] + red[3] + 2) >> 2;
			        var averageGreen = (green[0] + green[1] + green[2] + green[3] + 2) >> 2;
			        var averageBlue = (blue[0] + blue[1] + blue[2] + blue[3] + 2) >> 2;
			        var uv = chroma + (pair * width) + dx;
			        uv[0] = Clamp((-6596 * averageRed - 22181 * averageGreen + 28784 * averageBlue
							+ 32768 + (128 << 16)) >> 16);
			        uv[1] = Clamp((28784 * averageRed - 26149 * averageGreen - 2636 * averageBlue
							+ 32768 + (128 << 16)) >> 16);
		        }
	        });
        }
    }

    static byte Clamp(int value) => (byte)Math.Clamp(value, 0, 255);

    /// <summary>Sampling coordinates in 8.8 fixed point per destination pixel.</summary>
    static int[] Positions(int source, int destination)
    {
	    var positions = new int[destination];
	    var scale = (double)source / destination;
	    for (var i = 0; i < destination; i++)
	        positions[i] = (int)Math.Round(Math.Clamp((i + 0.5) * scale - 0.5, 0, source - 1) * 256);
	    return positions;
    }

    /// <summary>Bilinear sample at (x, y), given in 8.8 fixed point, from the four surrounding source pixels.</summary>
    static unsafe void Sample(byte* source, int stride, int x, int y,
	    out int red, out int green, out int blue)
    {
        var ix = x >> 8; var iy = y >> 8;
        var fx = x & 255; var fy = y & 255;
        var topLeft = source + (iy * stride) + (ix * 4);
        var topRight = topLeft + (fx > 0 ? 4 : 0);
        var next = fy > 0 ? stride : 0;
        blue = Mix(*topLeft, *topRight, topLeft[next], topRight[next], fx, fy);
        green = Mix(topLeft[1], topRight[1], topLeft[next + 1], topRight[next + 1], fx, fy);
        red = Mix(topLeft[2], topRight[2], topLeft[next + 2], topRight[next + 2], fx, fy);
    }

    // Both weights are 8-bit, so the weighted sum is shifted back by 16 bits.
    static int Mix(int topLeft, int topRight, int bottomLeft, int bottomRight, int fx, int fy)
    {
	    var top = topLeft * (256 - fx) + topRight * fx;
	    var bottom = bottomLeft * (256 - fx) + bottomRight * fx;
	    return (top * (256 - fy) + bottom * fy + 32768) >> 16;
    }
}
