/*
 * Checks how fractional trackpad deltas become whole wheel steps: each axis kept apart, remainders
 * carried between calls, and reset at gesture boundaries.
 */
namespace Mouse.Core.Tests;

public class ScrollConverterTests
{
    [Fact]
    public void Each_delta_lands_on_its_own_axis()
    {
        Assert.Equal((0, 1), new ScrollConverter().Convert(0, 0.7, ScrollPhase.Changed));
        // A positive horizontal delta comes out as a negative step.
        Assert.Equal((-1, 0), new ScrollConverter().Convert(0.7, 0, ScrollPhase.Changed));
    }

    [Fact]
    public void Fractions_carry_between_calls()
    {
        var converter = new ScrollConverter();
        Assert.Equal((0, 0), converter.Convert(0, 0.3, ScrollPhase.Changed));
        // The carried 0.3 plus the new 0.3 reaches 0.6, which yields one step.
        Assert.Equal((0, 1), converter.Convert(0, 0.3, ScrollPhase.Changed));
    }

    [Theory]
    [InlineData(ScrollPhase.Began)]
    [InlineData(ScrollPhase.Ended)]
    [InlineData(ScrollPhase.MomentumEnded)]
    public void Gesture_boundaries_emit_and_drop_the_leftover(ScrollPhase phase)
    {
        var converter = new ScrollConverter();
        Assert.Equal((0, 1), converter.Convert(0, 0.7, phase));
        // After a boundary phase emitted one step from 0.7, a following 0.3 gives nothing.
        Assert.Equal((0, 0), converter.Convert(0, 0.3, ScrollPhase.Changed));
    }
}
