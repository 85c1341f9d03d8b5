/*
 * Checks the static helpers in BoundUtils, LineUtils, EulerUtils and Utils against values worked
 * out by hand, without building a scene or running frames. Boxes come from the Box helper, which
 * takes two corners as six coordinates, and World.Near compares vectors and floats within 0.01.
 * Each test covers one family of helpers and asserts exact corners, indices and flags, so the
 * expected numbers here are the behaviour those helpers are held to.
 */
using UnityEngine;
using Xunit;

/// <summary>The pure helpers: boxes, lines, angles, vectors, sorting and characters.</summary>
public class GeometryTests : World
{
    /// <summary>
    /// Groups the first three arguments as one corner vector and the last three as the other, and
    /// passes both to BoundUtils.MM.
    /// </summary>
    static Bounds Box(float x0, float y0, float z0, float x1, float y1, float z1)
    {
        return BoundUtils.MM(new Vector3(x0, y0, z0), new Vector3(x1, y1, z1));
    }

    [Fact]
    public void BoxesAreBuiltFromCornersPointsAndOtherBoxes()
    {
        Bounds b = BoundUtils.MM(new Vector3(2, 0, 0), new Vector3(0, 1, 1));
        Near(new Vector3(1, 0.5f, 0.5f), b.center);
        Near(new Vector3(2, 1, 1), b.size);
        Near(new Vector3(-1, 0, 0), BoundUtils.PE(Vector3.zero, new Vector3(-1, 2, 3)).min);

        // A box with size (1,0,1), which is flat in y, counts as 2 dimensions, and the full box
        // counts as 3.
        Assert.Equal(3, BoundUtils.returnNumberOfDimesion(b));
        Assert.Equal(2, BoundUtils.returnNumberOfDimesion(Box(0, 0, 0, 1, 0, 1)));

        Bounds fromPoints = BoundUtils.boundFromVectors(new[] { new Vector3(5, 5, 5), new Vector3(6, 7, 8) });
        Near(new Vector3(5, 5, 5), fromPoints.min);
        Near(new Vector3(6, 7, 8), fromPoints.max);
        // An empty array of points gives a box of zero size.
        Near(Vector3.zero, BoundUtils.boundFromVectors(new Vector3[0]).size);
        Near(new Vector3(6, 7, 8), BoundUtils.boundFromBounds(new[] { b, fromPoints }).max);

        // Expanding along (2,-1,0) moves max x out by 2 and min y down by 1, so (0,0,0)-(1,1,1)
        // becomes (0,-1,0)-(3,1,1).
        Bounds grown = BoundUtils.expandAlongVector(Box(0, 0, 0, 1, 1, 1), new Vector3(2, -1, 0));
        Near(new Vector3(0, -1, 0), grown.min);
        Near(new Vector3(3, 1, 1), grown.max);
    }

    [Fact]
    public void IntersectionTestsTellFaceContactFromOverlap()
    {
        Bounds a = Box(0, 0, 0, 1, 1, 1);
        Bounds touching = Box(1, 0, 0, 2, 1, 1);
        // The apart box leaves a gap of 0.005 in x. Face contact counts for intersect but not for
        // intersectStrict, and the gap misses intersect but falls within a tolerance of 0.01.
        Bounds apart = Box(1.005f, 0, 0, 2, 1, 1);

        Assert.True(BoundUtils.intersect(a, touching));
        Assert.False(BoundUtils.intersectStrict(a, touching));
        Assert.False(BoundUtils.intersect(a, apart));
        Assert.True(BoundUtils.intersectWithTollerance(a, apart, 0.01f));
        // With an array, intersect is true here because the touching box is included, while
        // intersectStrict is false since neither box overlaps.
        Assert.True(BoundUtils.intersect(a, new[] { apart, touching }));
        Assert.False(BoundUtils.intersectStrict(a, new[] { apart, touching }));

        // The overlap of 0..1 and 0.5..2 on each axis is 0.5..1.
        Bounds i = BoundUtils.intersection(a, Box(0.5f, 0.5f, 0.5f, 2, 2, 2));
        Near(new Vector3(0.5f, 0.5f, 0.5f), i.min);
        Near(Vector3.one, i.max);

        // A point 0.005 beyond x = 1 passes the tolerance check, and one 0.02 beyond does not.
        Assert.True(BoundUtils.containsTollerance(a, new Vector3(1.005f, 0.5f, 0.5f)));
        Assert.False(BoundUtils.containsTollerance(a, new Vector3(1.02f, 0.5f, 0.5f)));

        // Axis 0 and direction 1 describe main's max-x face. The result is the same whether the
        // other box lies outside that face or inside against it.
        Assert.True(BoundUtils.isOnBoundTollerance(a, Box(1, 0, 0, 2, 1, 1), out int axis, out int direction));
        Assert.Equal(0, axis);
        Assert.Equal(1, direction);
        // A box on main's inner face touches it; one deep inside, apart, or beside it but apart in y does not.
        Assert.True(BoundUtils.isOnBoundTollerance(Box(0, 0, 0, 10, 10, 10), Box(8, 4, 4, 10, 6, 6), out axis, out direction));
        Assert.Equal(0, axis);
        Assert.Equal(1, direction);
        Assert.False(BoundUtils.isOnBoundTollerance(Box(0, 0, 0, 10, 10, 10), Box(4, 4, 4, 6, 6, 6), out axis, out direction));
        Assert.False(BoundUtils.isOnBoundTollerance(a, Box(3, 3, 3, 4, 4, 4), out axis, out direction));
        Assert.False(BoundUtils.isOnBoundTollerance(a, Box(0.5f, 3, 0, 1.5f, 4, 1), out axis, out direction));
    }

    [Fact]
    public void PointsAreClampedSplitAndPlacedOnFaces()
    {
        Bounds a = Box(0, 0, 0, 10, 10, 10);

        // Clamping (12,5,-3) into 0..10 gives (10,5,0), and an inside point comes back unchanged;
        // makePointSafe ends one unit inside each crossed face instead.
        Near(new Vector3(10, 5, 0), BoundUtils.closestPointOnBound(a, new Vector3(12, 5, -3)));
        Near(new Vector3(5, 5, 5), BoundUtils.closestPointOnBound(a, new Vector3(5, 5, 5)));
        Near(new Vector3(9, 5, 1), BoundUtils.makePointSafe(a, new Vector3(12, 5, -3), 0, 2));

        // Splitting on axis 1 at 4 gives a low part whose max y is 4 and a high part whose min y
        // is 4.
        BoundUtils.splitBound(out Bounds low, out Bounds high, a, 1, 4);
        Near(new Vector3(10, 4, 10), low.max);
        Near(new Vector3(0, 4, 0), high.min);

        // A point on the y = 10 face gives value 10 and axis index 1; a point inside gives 1000.
        BoundUtils.getBoundCoordinatesForPoint(out float value, out int index, a, new Vector3(5, 10, 5));
        Assert.Equal(10, value);
        Assert.Equal(1, index);
        BoundUtils.getBoundCoordinatesForPoint(out value, out index, a, new Vector3(5, 5, 5));
        Assert.Equal(1000, value);

        // The vertex order is fixed: index 2 is (10,0,10) and index 7 is (0,10,10).
        Vector3[] corners = BoundUtils.getBoundVertices(a);
        Near(new Vector3(10, 0, 10), corners[2]);
        Near(new Vector3(0, 10, 10), corners[7]);
        Near(new Vector3(5, 5, 0), BoundUtils.getBoundFaceVertex(a)[4]);
        Assert.Equal(24, BoundUtils.getBoundsForExpantionVertices(a).Length);

        // The centres lie one unit beyond the faces: index 0 above at y 11, and index 3 at x -1.
        Bounds[] outside = BoundUtils.returnBoundsRepresentingExternalLimit(a, 2);
        Near(new Vector3(5, 11, 5), outside[0].center);
        Near(new Vector3(-1, 5, 5), outside[3].center);

        // A box flat in y reports normal index 1 and normal up, while a box with no flat axis
        // reports -1.
        Assert.Equal(1, BoundUtils.getPlainNormalCoordIndex(Box(0, 3, 0, 5, 3, 5)));
        Assert.Equal(-1, BoundUtils.getPlainNormalCoordIndex(a));
        Near(Vector3.up, BoundUtils.getPlainNormal(Box(0, 3, 0, 5, 3, 5)));
    }

    [Fact]
    public void ExpansionStopsAtTheEnvironmentAndTheMaximumSize()
    {
        Bounds env = Box(0, 0, 0, 10, 10, 10);
        bool[] sides = { true, true, true, true, true, true };

        // With all six flags set and step 1, each face moves out by 1, so 1..2 becomes 0..3. On
        // the next call flag 0 clears at the environment's 0, while the max faces keep growing to
        // 4.
        Bounds r = BoundUtils.expandBoundCoordinate(Box(1, 1, 1, 2, 2, 2), sides, 1, new Vector3(100, 100, 100), env);
        Near(Vector3.zero, r.min);
        Near(new Vector3(3, 3, 3), r.max);
        r = BoundUtils.expandBoundCoordinate(r, sides, 1, new Vector3(100, 100, 100), env);
        // Faces already at the environment stop growing and lose their flag.
        Assert.False(sides[0]);
        Assert.True(sides[1]);
        Near(new Vector3(4, 4, 4), r.max);

        bool[] one = { false, true, false, false, false, false };
        // With only flag 1 set and a maximum x size of 0.5, that face cannot grow, so the box
        // stays at (1..2) and its flag clears.
        r = BoundUtils.expandBoundCoordinate(Box(1, 1, 1, 2, 2, 2), one, 1, new Vector3(0.5f, 100, 100), env);
        Assert.False(one[1]);
        Near(new Vector3(2, 2, 2), r.max);

        // The overload taking index 1 moves only max x out, by 1.
        Near(new Vector3(3, 2, 2), BoundUtils.expandBoundCoordinate(Box(1, 1, 1, 2, 2, 2), 1, 1, new Vector3(100, 100, 100), env).max);

        bool[] flags = { true, true, true, true, true, true };
        // A box reaching x -1..12 is cut back to 0..10, and the x flags 0 and 1 clear; flag 2
        // stays set, since y and z are already size 1.
        Bounds clamped = BoundUtils.checkExpansionAgainstSizeAndEnv(Box(-1, 2, 2, 12, 3, 3), flags, Vector3.one, env);
        Near(new Vector3(0, 2, 2), clamped.min);
        Near(new Vector3(10, 3, 3), clamped.max);
        Assert.False(flags[0]);
        Assert.False(flags[1]);
        Assert.True(flags[2]);
    }

    [Fact]
    public void LinesCrossInTheGroundPlane()
    {
        // The diagonals of a 10 by 10 square cross at (5,0,5), inside both segments, so the
        // crossing is not on a border.
        Assert.True(LineUtils.pointsIntersectXZ(Vector3.zero, new Vector3(10, 0, 10), new Vector3(0, 0, 10), new Vector3(10, 0, 0), out Vector3 i, out bool border, false));
        Near(new Vector3(5, 0, 5), i);
        Assert.False(border);

        // Crossing at the end of the second segment is on its border.
        Assert.True(LineUtils.pointsIntersectXZ(Vector3.zero, new Vector3(10, 0, 0), new Vector3(5, 0, -5), new Vector3(5, 0, 0), out i, out border, false));
        Assert.True(border);

        // Parallel segments give false, and so does a segment that ends before it reaches the
        // other.
        Assert.False(LineUtils.pointsIntersectXZ(Vector3.zero, new Vector3(10, 0, 10), new Vector3(0, 0, 1), new Vector3(10, 0, 11), out i, out border, false));
        Assert.False(LineUtils.pointsIntersectXZ(Vector3.zero, new Vector3(1, 0, 1), new Vector3(0, 0, 10), new Vector3(10, 0, 0), out i, out border, false));

        // The outline is closed by repeating the first point at the end.
        Vector3[] square = { Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 10), new Vector3(0, 0, 10), Vector3.zero };
        Assert.True(LineUtils.isPointInsideVerticesXZ(new Vector3(5, 0, 5), square, false));
        Assert.False(LineUtils.isPointInsideVerticesXZ(new Vector3(15, 0, 5), square, false));

        // The 0..10 segment reaches x 5 at distance 5, while a 0..3 segment falls short and a
        // 0..-10 one heads the other way.
        Assert.True(LineUtils.simplePlaneIntersection(out Vector3 hit, out float d, Vector3.zero, new Vector3(10, 0, 0), new Vector3(5, 0, 0), 0));
        Near(new Vector3(5, 0, 0), hit);
        Near(5, d);
        Assert.False(LineUtils.simplePlaneIntersection(out hit, out d, Vector3.zero, new Vector3(3, 0, 0), new Vector3(5, 0, 0), 0));
        Assert.False(LineUtils.simplePlaneIntersection(out hit, out d, Vector3.zero, new Vector3(-10, 0, 0), new Vector3(5, 0, 0), 0));
    }

    [Fact]
    public void AnglesAreSignedAndWrapped()
    {
        // Here y does not change the result: (1,5,1) gives 45.
        Near(45, EulerUtils.getAngleForward(new Vector3(1, 5, 1)));
        Near(-45, EulerUtils.getAngleX(new Vector3(-1, 0, 1)));
        Near(45, EulerUtils.getAngleY(new Vector3(0, 1, 1)));
        Near(-45, EulerUtils.getAngleY(new Vector3(1, -1, 0)));

        // diffAngle gives the smaller gap across the wrap: 350 to 10 is 20, 0 to 190 is 170, and
        // -170 to 170 is 20.
        Near(20, EulerUtils.diffAngle(350, 10));
        Near(20, EulerUtils.diffAngle(10, 350));
        Near(170, EulerUtils.diffAngle(0, 190));
        Near(20, EulerUtils.diffAngle(-170, 170));

        EulerUtils.getAnglesOnZ(out float zx, out float zy, new Vector3(1, 1, 0), Vector3.forward, Vector3.up, Vector3.right);
        Near(0, zx);
        Near(45, zy);
        EulerUtils.getAngleOnYForTargetDirection(out float ax, out float ay, new Vector3(1, 0, 1), Vector3.forward, Vector3.right, Vector3.up, Vector3.forward, -30, 30, -10, 10);
        Near(30, ax);
        Near(0, ay);

        // The centre is offset along x by the signed third argument, so 5 and -5 land on opposite
        // sides.
        Near(new Vector3(5, 0, 0), EulerUtils.getCenterOfXYCircle(Vector3.zero, 0, 5));
        Near(new Vector3(-5, 0, 0), EulerUtils.getCenterOfXYCircle(Vector3.zero, 0, -5));
        Near(500, EulerUtils.rotationSpeedFromRadiusAndSpeed(0, 5));
        Near(Vector3.up, EulerUtils.LookRotationYZ(Vector3.up, Vector3.forward) * Vector3.up);
    }

    [Fact]
    public void VectorHelpersRoundCompareAndMeasure()
    {
        // Rounding goes toward zero to a multiple of the step: with 5, 7.9 becomes 5, -7.9 becomes
        // -5 and 3 becomes 0; with step 1 the result is (7,-7,3).
        Near(new Vector3(5, -5, 0), Utils.intVector(new Vector3(7.9f, -7.9f, 3), 5));
        Near(new Vector3(7, -7, 3), Utils.intVector(new Vector3(7.9f, -7.9f, 3), 1));
        Near(new Vector3(1, 2, 3), Utils.Abs(new Vector3(-1, 2, -3)));
        // The largest absolute value is returned, so (1,-9,3) gives 9.
        Assert.Equal(9, Utils.maxCoordinate(new Vector3(1, -9, 3)));
        Assert.True(Utils.checkDimLessEqualThan(Vector3.one, Vector3.one));
        Assert.False(Utils.checkDimLessThan(Vector3.one, new Vector3(2, 1, 2)));
        Assert.True(Utils.checkGreaterLessThan(new Vector3(2, 2, 2), Vector3.one));

        // The minimum and maximum are taken per axis across the points.
        Utils.findMinMax(out Vector3 min, out Vector3 max, new[] { new Vector3(1, 5, -2), new Vector3(3, 0, 4) });
        Near(new Vector3(1, 0, -2), min);
        Near(new Vector3(3, 5, 4), max);

        Vector3 p1 = Vector3.zero, p2 = new Vector3(10, 0, 0);
        // Both ends are pulled 2 units toward each other along the line.
        Utils.restrictLine(ref p1, ref p2, 2);
        Near(new Vector3(2, 0, 0), p1);
        Near(new Vector3(8, 0, 0), p2);

        Near(new Vector3(3, 1, 5), Utils.findChar3dPosInside2dString(new[] { ".x.", "...", "..." }, "x", 2));
        // When the character is absent, the result is the zero vector.
        Near(Vector3.zero, Utils.findChar3dPosInside2dString(new[] { "..." }, "x", 2));

        // The results are in radians: (0,1) gives π/2 and (-1,0) gives π.
        Near(1.5708f, Utils.getAngle2d(0, 1, false));
        Near(3.14f, Utils.getAngle2d(-1, 0, false));
        Near(1.5708f, Utils.getAngleBetweenVectors(Vector3.right, Vector3.forward));
        Near(3.14f, Utils.getAngleBetweenVectors(Vector3.right, Vector3.left));
    }

    [Fact]
    public void SortingIndexingAndCharacters()
    {
        int[] values = { 3, 1, 2 };
        // sortArray returns indices in ascending order of value, without reordering the input:
        // value 1 sits at index 1, 2 at index 2 and 3 at index 0.
        Assert.Equal(new[] { 1, 2, 0 }, Utils.sortArray(values));
        Assert.Equal(new[] { 3, 1, 2 }, values);

        string a = "a", b = "b";
        // indexOf returns -1 when the item is absent.
        Assert.Equal(1, Utils.indexOf(new[] { a, b }, b));
        Assert.Equal(-1, Utils.indexOf(new[] { a }, "c"));

        // Digits map to themselves and 11 maps to 'b', while -1 gives '?'.
        Assert.Equal('3', Utils.getSingleCharFromNumber(3));
        Assert.Equal('b', Utils.getSingleCharFromNumber(11));
        Assert.Equal('?', Utils.getSingleCharFromNumber(-1));

        int pairs = 0;
        foreach (object o in Utils.count(0, 1, 5, 7)) pairs++;
        Assert.Equal(6, pairs);
    }
}
