/*
 * Turns fractional trackpad scroll deltas into whole wheel units. It scales each delta, adds it to
 * a running remainder, emits the truncated whole part and carries the fraction into later calls.
 * For example, with 2.0 units per pixel, dy = 0.7 adds 1.4, so 1 is emitted and 0.4 is kept.
 */
using System;

namespace Mouse.Core;

public sealed class ScrollConverter
{
    private readonly double unitsPerPixel;
    /// <summary>
    /// These carry sub-unit leftovers between calls, so one instance should serve a single scroll
    /// stream.
    /// </summary>
    private double remainderX, remainderY;

    public ScrollConverter(double unitsPerPixel = 2.0) => this.unitsPerPixel = unitsPerPixel;

    public (int dx, int dy) Convert(double dx, double dy, ScrollPhase phase)
    {
        remainderY += dy * unitsPerPixel;     // up = positive Windows scroll
        remainderX -= dx * unitsPerPixel;     // natural direction inversion
        // Truncate rounds toward zero, so negative totals also keep their fraction; -1.6 emits -1
        // and keeps -0.6.
        int horizontal = (int)Math.Truncate(remainderX);
        int vertical = (int)Math.Truncate(remainderY);
        remainderX -= horizontal;
        remainderY -= vertical;
        // The reset runs after the values are computed, so the current event still scrolls and
        // only the leftover fraction is dropped.
        if (phase is ScrollPhase.Began or ScrollPhase.Ended or ScrollPhase.MomentumEnded)
            remainderX = remainderY = 0;     // gesture boundaries start and end clean
        return (horizontal, vertical);
    }
}
