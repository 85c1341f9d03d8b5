/*
 * Checks the spline maths against hand-worked geometry: straight lines, left and right 90-degree
 * arcs, the cubic SplineSimple and quadratic Spline3, length lookups along a chain, the nearest
 * spline to a point and SplineComponent collection. Line takes a start, a direction and a length.
 * Arc takes a start, a direction, a radius and a signed angle. f gives the point at a parameter
 * from 0 to 1, f1 the direction, and fWithOffset a point shifted right and up. Near compares with
 * a tolerance, and the tolerance is loosened wherever the built-in dip moves heights.
 */
using UnityEngine;
using Xunit;

/// <summary>The splines. The lines and arcs carry a small vertical dip (calculate turns a zero
/// yAngleChage into 0.1 degrees), so heights are compared loosely.</summary>
public class SplineTests : World
{
    [Fact]
    public void LineRunsAlongItsDirectionAndFindsPointsBesideIt()
    {
        Spline s = Line(Vector3.zero, Vector3.forward, 10);

        // On a 10-long line along z, t 0.5 is (0,0,5), and the direction is forward everywhere.
        Near(new Vector3(0, 0, 5), s.f(0.5f), 0.02f);
        Near(Vector3.forward, s.f1(0.7f));
        // Positive offsetX goes to the right of the direction, offsetY up.
        Near(new Vector3(2, 1, 5), s.fWithOffset(0.5f, 2, 1), 0.02f);
        // (3,0,7) projects to z 7, so t is 0.7 and the nearest point on the line is (0,0,7).
        Near(0.7f, s.getTFromPoint(new Vector3(3, 0, 7)));
        s.getSplinePositionCorrespondingToPosition(out Vector3 p, out float t, new Vector3(3, 0, 7));
        Near(0.7f, t);
        Near(new Vector3(0, 0, 7), p, 0.02f);
        Assert.Equal(10, s.calculateLen());
        // A point beside the line keeps its side and moves to the parameter's place.
        Near(new Vector3(3, 0, 5), s.getPositionCorrespondingToPoint(new Vector3(3, 0, 7), 0.5f), 0.02f);

        // On a line, resize shifts the start by the vector to (1,0,0). move then adds (0,0,5).
        s.resize(new Vector3(1, 0, 0));
        Near(new Vector3(1, 0, 0), s.f(0));
        s.move(new Vector3(0, 0, 5));
        Near(new Vector3(1, 0, 5), s.f(0));
    }

    [Fact]
    public void LeftArcTurnsAroundACentreOnItsLeft()
    {
        // A positive angle turns left. The centre lies 10 to the left at (-10,0,0), and the end at
        // (-10,0,10) faces −x.
        Spline s = Arc(Vector3.zero, Vector3.forward, 10, 90);

        Near(new Vector3(-10, 0, 0), s.center);
        Near(Vector3.zero, s.f(0));
        // t 0.5 is 45 degrees round: centre + 10(cos 45, 0, sin 45) = (-2.929, 0, 7.071).
        Near(new Vector3(-10 + 7.071f, 0, 7.071f), s.f(0.5f), 0.02f);
        Near(new Vector3(-10, 0, 10), s.f(1), 0.02f);
        Near(Vector3.forward, s.f1(0));
        Near(Vector3.left, s.f1(1));
        Near(new Vector3(2, 0, 0), s.fWithOffset(0, 2, 0));
        // Ten chords of 9 degrees: 20 sin 4.5 each.
        Near(15.69f, s.calculateLen());

        // A point 12 from the centre at 30 degrees lies beside t = 1/3.
        Vector3 outside = s.center + new Vector3(12 * Mathf.Cos(30 * Mathf.Deg2Rad), 0, 12 * Mathf.Sin(30 * Mathf.Deg2Rad));
        // 30 of 90 degrees is t 1/3. The arc point is at the same angle but radius 10, (8.66, 0,
        // 5) from the centre, and the direction there is forward turned 30 degrees left.
        Near(1 / 3f, s.getTFromPoint(outside));
        Near(s.center + new Vector3(8.66f, 0, 5), s.getSplinePositionCorrespondingToPosition(outside), 0.02f);
        Near(Quaternion.AngleAxis(-30, Vector3.up) * Vector3.forward, s.getSplineDirectionCorrespondingToPosition(outside));
        // Keeps the distance of 12 from the centre and moves to t 1, 90 degrees round, giving
        // centre + (0,0,12).
        Near(s.center + new Vector3(0, 0, 12), s.getPositionCorrespondingToPoint(outside, 1), 0.02f);
    }

    [Fact]
    public void RightArcTurnsAroundACentreOnItsRight()
    {
        // A negative angle turns right. The centre is at (10,0,0), and the end at (10,0,10) faces
        // +x.
        Spline s = Arc(Vector3.zero, Vector3.forward, 10, -90);

        Near(new Vector3(10, 0, 0), s.center);
        Near(new Vector3(10, 0, 10), s.f(1), 0.02f);
        Near(Vector3.right, s.f1(1));
        // Positive offsetX is still the right of the direction, which on this arc points toward
        // the centre.
        Near(new Vector3(2, 0, 0), s.fWithOffset(0, 2, 0));
        Near(0.5f, s.getTFromPoint(s.f(0.5f)));
        // Points past the end are capped at t 1.
        Assert.Equal(1, s.getTFromPoint(new Vector3(20, 0, 10)));
    }

    [Fact]
    public void ResizeAndMoveOnRightChangeTheRadius()
    {
        Spline outer = Arc(Vector3.zero, Vector3.forward, 10, 90);
        // The start is 10 from the centre (-10,0,0). Pushing it 2 outward gives radius 12, so the
        // end becomes (-10,0,12).
        outer.resize(new Vector3(2, 0, 0));
        // The centre stays; the arc moves out by 2.
        Near(new Vector3(-10, 0, 0), outer.center);
        Near(new Vector3(2, 0, 0), outer.f(0));
        Near(new Vector3(-10, 0, 12), outer.f(1), 0.02f);

        Spline wider = Arc(Vector3.zero, Vector3.forward, 10, 90);
        wider.moveOnRight(2);
        // The start stays; the centre moves away.
        Near(new Vector3(-12, 0, 0), wider.center);
        Near(new Vector3(-12, 0, 12), wider.f(1), 0.02f);
        // The length 18.83 is ten chords of 24 sin 4.5 degrees, which is 1.883 each.
        Near(18.83f, wider.len);
    }

    [Fact]
    public void LengthsChainAcrossSplinesAndWrapPastTheEnd()
    {
        Spline[] path = { Line(Vector3.zero, Vector3.forward, 10), Line(new Vector3(0, 0, 10), Vector3.forward, 20) };

        // The chain is 10 + 20 long. Length 15 is 5 into the second piece, and 5/20 = 0.25, with
        // no wrap.
        Spline.getSplineAndCoeffFromLen(out Spline s, out float c, out bool again, 15, path);
        Assert.Same(path[1], s);
        Near(0.25f, c);
        Assert.False(again);

        // 35 is past the total of 30, so it wraps to 5 into the first piece, gives c 0.5 and sets
        // the wrap flag.
        Spline.getSplineAndCoeffFromLen(out s, out c, out again, 35, path);
        Assert.Same(path[0], s);
        Near(0.5f, c);
        Assert.True(again);

        // A length of exactly 30 stays on the last piece at c 1 instead of wrapping to the start.
        Spline.getSplineAndCoeffFromLen(out s, out c, out again, 30, path);
        Assert.Same(path[1], s);
        Near(1, c);

        // No length to wrap round: it gives up instead of looping for ever.
        Assert.True(System.Threading.Tasks.Task.Run(() => Spline.getSplineAndCoeffFromLen(out Spline none, out float minus, out bool wrap, 5, new Spline[0])).Wait(2000));
        Assert.Contains("Error: Should never happen: unable to find position in path", Log());
    }

    [Fact]
    public void CubicAndQuadraticSplinesMeetTheirEndsAndSlopes()
    {
        // Both kinds get the same ends px0 and px1, end slopes pdr0 and pdr1, and factors of 1.
        // calculate then builds their coefficients, and f and f1 must meet those values at t 0 and
        // 1.
        SplineSimple cubic = ScriptableObject.CreateInstance(typeof(SplineSimple)) as SplineSimple;
        Spline3 quadratic = ScriptableObject.CreateInstance(typeof(Spline3)) as Spline3;
        cubic.sx.factor = cubic.sy.factor = cubic.sz.factor = 1;
        quadratic.sx.factor = quadratic.sy.factor = quadratic.sz.factor = 1;
        cubic.px0 = quadratic.px0 = Vector3.zero;
        cubic.px1 = quadratic.px1 = new Vector3(10, 20, -10);
        cubic.pdr0 = quadratic.pdr0 = new Vector3(2, 2, -1);
        cubic.pdr1 = quadratic.pdr1 = new Vector3(3, 6, -3);
        cubic.calculate();
        quadratic.calculate();

        Near(Vector3.zero, cubic.f(0));
        Near(new Vector3(10, 20, -10), cubic.f(1));
        Near(new Vector3(2, 2, -1), cubic.f1(0));
        Near(new Vector3(3, 6, -3), cubic.f1(1));
        Near(Vector3.zero, quadratic.f(0));
        Near(new Vector3(10, 20, -10), quadratic.f(1));
        Near(new Vector3(2, 2, -1), quadratic.f1(0));
        Near(new Vector3(3, 6, -3), quadratic.f1(1));
        // Ends at one height keep that height.
        quadratic.px1.y = 0;
        quadratic.calculate();
        Near(new Vector3(10, 0, -10), quadratic.f(1));
        Near(0, quadratic.f(0.5f).y);

        // With zero end slopes the cubic is 3x^2 - 2x^3 on each axis.
        cubic.pdr0 = cubic.pdr1 = Vector3.zero;
        cubic.calculate();
        // With zero slopes each axis is p1(3t² − 2t³). At t 0.5 that is 0.5 p1 = (5, 10, -5).
        Near(new Vector3(5, 10, -5), cubic.f(0.5f));
        // At the start, the main rotation must match looking from px0 toward px1, within half a
        // degree.
        Near(Quaternion.LookRotation(new Vector3(10, 20, -10)).eulerAngles, cubic.getMainQuaternion(0, Vector3.up).eulerAngles, 0.5f);
    }

    [Fact]
    public void NearestSplineGivesItsPointAndT()
    {
        Spline[] splines = { Line(Vector3.zero, Vector3.forward, 10), Line(new Vector3(20, 0, 0), Vector3.forward, 10) };

        // (3,0,5) is 3 from the first line and 17 from the second, so the first wins with t 0.5
        // and point (0,0,5).
        SplineUtils.getSplinePositionCorrespondingToPosition(out Spline sp, out float coef, out Vector3 p, splines, new Vector3(3, 0, 5));
        Assert.Same(splines[0], sp);
        Near(0.5f, coef);
        Near(new Vector3(0, 0, 5), p, 0.02f);

        // Equally near: the earlier spline wins.
        SplineUtils.getSplinePositionCorrespondingToPosition(out sp, out coef, out p, splines, new Vector3(10, 0, 2));
        // (10,0,2) is 10 from each line.
        Assert.Same(splines[0], sp);

        // With no splines the spline stays null and the point stays zero.
        SplineUtils.getSplinePositionCorrespondingToPosition(out sp, out coef, out p, new Spline[0], new Vector3(3, 0, 5));
        Assert.Null(sp);
        Assert.Equal(Vector3.zero, p);
    }

    [Fact]
    public void ComponentsHandTheirSplinesOnInOrder()
    {
        Spline a = Line(Vector3.zero, Vector3.forward, 1);
        SplineComponent first = new GameObject("a").AddComponent<SplineComponent>();
        SplineComponent second = new GameObject("b").AddComponent<SplineComponent>();
        first.s = a;

        // Each component maps to its s, in input order. A component without one gives null at its
        // index.
        Spline[] r = SplineComponent.getSplines(new[] { first, second });

        Assert.Same(a, r[0]);
        Assert.Null(r[1]);
    }
}
