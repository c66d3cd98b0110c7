/*
 * Checks BoundsCheck.Check on a 10 by 10 rect: a corner gives 5, a point on the y = 10 edge gives
 * BOTTOM, an inside point 0.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BoundsCheckTests
{
    [Fact]
    public void FlagsTheEdgesAPointLiesOn()
    {
        Rect bounds = new Rect(0, 0, 10, 10);
        Assert.Equal(5, BoundsCheck.Check(new Vector2(0, 0), bounds));
        Assert.Equal(BoundsCheck.BOTTOM, BoundsCheck.Check(new Vector2(5, 10), bounds));
        Assert.Equal(0, BoundsCheck.Check(new Vector2(5, 5), bounds));
    }
}
