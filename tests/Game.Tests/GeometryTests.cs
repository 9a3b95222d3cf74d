/*
 * Checks the LocalUtils.AdditionalMath shapes, line clipping, vector helpers and mean filters
 * against hand-worked numbers. Near accepts 0.001 either way for float rounding.
 */
using LocalUtils.AdditionalMath;
using UnityEngine;
using Xunit;

public class GeometryTests
{
    static void Near(float expected, float actual) => Assert.InRange(actual, expected - 1e-3f, expected + 1e-3f);

    [Fact]
    public void ShapesTouchCirclesUpToTheirEdges()
    {
        RangeBox2D circle = new Circle2D(2f);
        circle.SetPivot(new Vector2(1f, 1f), Vector2.up);
        // The circles touch when the centre gap is under the summed radii: 2.9 is under 3, while
        // 4.1 away gives 3.1.
        Assert.True(circle.IsCircleInterBox(new Vector2(3.9f, 1f), 1f));
        Assert.False(circle.IsCircleInterBox(new Vector2(4.1f, 1f), 1f));

        // 4 deep (y), 10 wide (x), centred, not turned by the direction.
        RangeBox2D box = new AABB2D(4f, 10f);
        box.SetPivot(new Vector2(0f, 0f), Vector2.right);
        Assert.True(box.IsCircleInterBox(new Vector2(5.9f, 0f), 1f));
        Assert.False(box.IsCircleInterBox(new Vector2(0f, 3.1f), 1f));
        // The box's half-widths are 5 by 2. Near the corner (5, 2) each axis gap is 0.8, but the
        // distance is about 1.13, more than the radius.
        Assert.False(box.IsCircleInterBox(new Vector2(5.8f, 2.8f), 1f));

        // 6 long from the pivot along +x, 2 wide.
        RangeBox2D rect = new Rectangle2D(6f, 2f);
        // The direction (2, 0) is not unit length, yet the box still reaches 6: 6.4 is 0.4 past
        // the end, within the 0.5 radius.
        rect.SetPivot(new Vector2(0f, 0f), new Vector2(2f, 0f));
        Assert.True(rect.IsCircleInterBox(new Vector2(6.4f, 0f), 0.5f));
        Assert.False(rect.IsCircleInterBox(new Vector2(-0.6f, 0f), 0.5f));
        // The side lies at y = 1, so 1.6 is 0.6 off and misses, while -1.4 is 0.4 off and touches.
        Assert.False(rect.IsCircleInterBox(new Vector2(3f, 1.6f), 0.5f));
        Assert.True(rect.IsCircleInterBox(new Vector2(3f, -1.4f), 0.5f));

        // 90 degrees around +y, radius 4: the edges run at 45 degrees.
        RangeBox2D sector = new Sector2D(90f, 0f, 4f);
        sector.SetPivot(Vector2.zero, Vector2.up);
        Assert.True(sector.IsCircleInterBox(new Vector2(0f, 4.4f), 0.5f));
        Assert.False(sector.IsCircleInterBox(new Vector2(0f, -1f), 0.5f));
        // The point (3, 0.5) lies about 1.77 from the y = x edge, too far to touch.
        Assert.False(sector.IsCircleInterBox(new Vector2(3f, 0.5f), 0.5f));
        // The point (2.3, 1.8) lies about 0.35 from the edge and about 2.92 from the pivot, so it
        // touches.
        Assert.True(sector.IsCircleInterBox(new Vector2(2.3f, 1.8f), 0.5f));
    }

    [Fact]
    public void ParamBoxesBuildTheirShapesAndCopyDeep()
    {
        ParamBoxData data = new ParamBoxData { type = 3 };
        data.param.Add(6f);
        data.param.Add(2f);
        ParamBoxData copy = ParamBoxData.Create(data);
        // Changing the source after Create does not reach the copy, which still builds a 6-long
        // rectangle.
        data.param[0] = 1f;
        RangeBox2D rect = copy.CreateRangeBox();
        rect.SetPivot(Vector2.zero, Vector2.up);
        Assert.IsType<Rectangle2D>(rect);
        Assert.True(rect.IsCircleInterBox(new Vector2(0f, 6.4f), 0.5f));
        // The rectangle is 2 wide, so x = 1.6 is 0.6 past the side and misses.
        Assert.False(rect.IsCircleInterBox(new Vector2(1.6f, 3f), 0.5f));
    }

    [Fact]
    public void LineClipsToTheScreenBox()
    {
        Vector2[] pts;
        // The 45-degree line through (10, 10) enters the 100 by 50 box at (0, 0) and leaves
        // through the top at (50, 50).
        Assert.True(AABB2D.GetInterectP(0f, 0f, 100f, 50f, new Vector2(10f, 10f), new Vector2(1f, 1f).normalized, out pts));
        Near(0f, pts[0].x); Near(0f, pts[0].y);
        Near(50f, pts[1].x); Near(50f, pts[1].y);
        // A horizontal line at y = 60 passes above the box and gets no points.
        Assert.False(AABB2D.GetInterectP(0f, 0f, 100f, 50f, new Vector2(10f, 60f), Vector2.right, out pts));
    }

    [Fact]
    public void MathUtilCrossesAndRotates()
    {
        // The 2D cross is 0*0 - 2*1 = -2.
        Near(-2f, MathUtil.Cross(new Vector2(0f, 2f), new Vector2(1f, 0f)));
        Vector2 r = MathUtil.Rotate(new Vector2(1f, 0f), 90f);
        Near(0f, r.x); Near(1f, r.y);
        Assert.False(MathUtil.Vec3Zero(new Vector3(0f, 0.01f, 0f), 0.001f));
    }

    [Fact]
    public void MeanFiltersAverageTheirWindow()
    {
        FloatMeanFilter f = new FloatMeanFilter(3);
        Near(2f, f.Filter(2f));
        Near(3f, f.Filter(4f));
        Near(4f, f.Filter(6f));
        // The window holds three values: (2+4)/2 = 3, (2+4+6)/3 = 4, then the 2 drops out for
        // (4+6+8)/3 = 6.
        Near(6f, f.Filter(8f));

        Vec3MeanFilter v = new Vec3MeanFilter(4);
        v.Prewarm(Vector3.zero, 2);
        // Two prewarmed zeros and 12 average to 12/3 = 4.
        Near(4f, v.Filter(new Vector3(0f, 0f, 12f)).z);
        v.Prewarm(new Vector3(1f, 0f, 0f), -1);
        // After the ones prewarm, 17 averages in as (1+1+1+17)/4 = 5.
        Near(5f, v.Filter(new Vector3(17f, 0f, 0f)).x);

        Vec2MeanFilter w = new Vec2MeanFilter(2);
        w.Filter(new Vector2(2f, 0f));
        w.Clear();
        // Clear drops the earlier 2, so 6 averages alone.
        Near(6f, w.Filter(new Vector2(6f, 0f)).x);
    }
}
