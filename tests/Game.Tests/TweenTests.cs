/*
 * Checks the MyTween easing functions: that every curve type reached through Tween goes from its
 * start value at progress 0 to its end value at 1, that single curves give known values halfway,
 * and that Tween returns exactly what a direct call of the curve returns.
 */
using System;
using LocalUtils.Animations;
using Xunit;

public class TweenTests
{
    /// <summary>
    /// Enumerates every TweenType, so a value added to the enum is tested too.
    /// </summary>
    public static TheoryData<MyTween.TweenType> AllTypes()
    {
        var data = new TheoryData<MyTween.TweenType>();
        foreach (MyTween.TweenType t in Enum.GetValues(typeof(MyTween.TweenType)))
            data.Add(t);
        return data;
    }

    [Theory]
    [MemberData(nameof(AllTypes))]
    public void EveryCurveStartsAtStartAndEndsAtEnd(MyTween.TweenType type)
    {
        // Start 3 and end 1 run downward, so falling ranges are covered; precision is four
        // decimals.
        Assert.Equal(3f, MyTween.Tween(type, 3f, 1f, 0f), 4);
        Assert.Equal(1f, MyTween.Tween(type, 3f, 1f, 1f), 4);
    }

    [Fact]
    public void CurvesTakeTheirShapeBetweenTheEnds()
    {
        // Worked values: Linear 2 + 8 × 0.25 = 4, EaseInQuad 10 × 0.5² = 2.5, EaseOutQuad 10 × (1
        // − 0.5²) = 7.5, EaseOutCubic 1 − 0.5³ = 0.875, EaseInQuart 0.5⁴ = 0.0625.
        Assert.Equal(4f, MyTween.Linear(2f, 10f, 0.25f), 4);
        Assert.Equal(2.5f, MyTween.EaseInQuad(0f, 10f, 0.5f), 4);
        Assert.Equal(7.5f, MyTween.EaseOutQuad(0f, 10f, 0.5f), 4);
        Assert.Equal(0.875f, MyTween.EaseOutCubic(0f, 1f, 0.5f), 4);
        Assert.Equal(0.0625f, MyTween.EaseInQuart(0f, 1f, 0.5f), 4);
        // The window pop-up (0.1 -> 1) overshoots past 1 halfway, the close (1 -> 0.1) first swells past 1.
        Assert.Equal(1.07893f, MyTween.EaseOutBack(0.1f, 1f, 0.5f), 4);
        Assert.Equal(1.07893f, MyTween.EaseInBack(1f, 0.1f, 0.5f), 4);
    }

    [Fact]
    public void TweenMovesAValueFrameByFrame()
    {
        // As BattleEndManager.Lerp moves each axis: progress runs from 0 to 1 over the frames.
        float prev = 0f;
        for (int frame = 1; frame <= 30; frame++)
        {
            float t = frame / 30f;
            float x = MyTween.Tween(MyTween.TweenType.EaseOutQuint, 0f, 200f, t);
            // Must rise strictly every frame, and the exact equality shows Tween adds nothing on
            // top of the curve.
            Assert.True(x > prev);
            Assert.Equal(MyTween.EaseOutQuint(0f, 200f, t), x);
            prev = x;
        }
        // Frame 30 gives t = 1, so the last value is the end value.
        Assert.Equal(200f, prev, 3);
        // Ease-out covers most of the way early: a third of the time gives 1 - (2/3)^5 of it.
        Assert.Equal(200f * (1f - MathF.Pow(2f / 3f, 5f)), MyTween.Tween(MyTween.TweenType.EaseOutQuint, 0f, 200f, 1f / 3f), 2);
        // The same dispatch holds for Linear over a falling range, 5 to −5.
        Assert.Equal(MyTween.Linear(5f, -5f, 0.3f), MyTween.Tween(MyTween.TweenType.Linear, 5f, -5f, 0.3f));
    }
}
