/*
 * Box makes a named object with a BoxCollider of the given size, position and layer, and most
 * tests build their scenes from it. The tests check AvoidFlipping's tilt limit and its response to
 * a layer 8 wall, with a BlobShadowController child, then CricuitIndicator's route and car mark,
 * and the hover tint and click of a GUIAElement2. They also test the LineUtils, BoundUtils and
 * Utils helpers for rays, bounds, placement, cameras and fading lights. Most expected values come
 * from plain geometry, such as box faces lying half the size away from the centre.
 */
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>Upright bodies, blob shadows, the minimap, 3D buttons, and the helpers that rest on physics, meshes and cameras.</summary>
public class PhysicsTests : World
{
    static BoxCollider Box(string name, Vector3 position, Vector3 size, int layer = 0)
    {
        GameObject g = new GameObject(name);
        g.layer = layer;
        g.transform.position = position;
        BoxCollider b = g.AddComponent<BoxCollider>();
        b.size = size;
        return b;
    }

    [Fact]
    public void BodyIsKeptUprightAndSlidesAlongALayer8Wall()
    {
        Rigidbody body = null;
        Transform shadow = null;
        Engine.Build(() =>
        {
            // maxAngle 30 limits how far the body's up may lean from world up.
            body = Box("body", Vector3.zero, Vector3.one).gameObject.AddComponent<Rigidbody>();
            AvoidFlipping af = body.gameObject.AddComponent<AvoidFlipping>();
            af.crigidbody = body;
            af.maxAngle = 30;
            shadow = Scenes.Make("shadow", body.transform).transform;
            shadow.gameObject.AddComponent<BlobShadowController>();
            Box("wall", new Vector3(1.2f, 0, 0), new Vector3(1, 1, 10), 8);
            Box("kerb", new Vector3(0, 0, -1.2f), new Vector3(10, 1, 1));
        });
        // A 50 degree roll is brought back to 30, and upward velocity is cleared while correcting.
        body.transform.rotation = Quaternion.AngleAxis(50, Vector3.forward);
        body.velocity = new Vector3(0, 5, 0);
        Frames(1);
        Assert.Equal(30, Vector3.Angle(body.transform.up, Vector3.up), 1);
        Assert.Equal(0, body.velocity.y);
        // Once the body is within the limit, an upward velocity of 2 is left alone.
        body.velocity = new Vector3(0, 2, 0);
        Frames(1);
        Assert.Equal(2, body.velocity.y);
        // The shadow stays a fixed distance above the body and points down.
        Near(body.transform.position + Vector3.up * 8.246965f, shadow.position);
        Near(Vector3.down, shadow.forward);

        // The body is reset and turned 45 degrees to drive into the layer 8 wall at x 1.2.
        body.transform.position = Vector3.zero;
        body.transform.rotation = Quaternion.AngleAxis(45, Vector3.up);
        body.velocity = new Vector3(5, 0, 0);
        Frames(2);
        // Pushed back out of the wall, and turned 5 degrees towards the wall's direction.
        Near(new Vector3(0.2f - 0.2725f, 0, 0), body.transform.position);
        Assert.Equal(40, Vector3.Angle(body.transform.forward, Vector3.forward), 1);
        // The other collider is not on layer 8: no push, no turn.
        body.velocity = new Vector3(0, 0, -5);
        Frames(2);
        Assert.Equal(40, Vector3.Angle(body.transform.forward, Vector3.forward), 1);

        // Put on another object, it keeps the body it is given upright.
        Rigidbody other = null;
        Engine.Build(() =>
        {
            other = Box("other", new Vector3(20, 0, 0), Vector3.one).gameObject.AddComponent<Rigidbody>();
            AvoidFlipping guard = new GameObject("guard").AddComponent<AvoidFlipping>();
            guard.crigidbody = other;
            guard.maxAngle = 30;
        });
        // guard lives on a separate object, yet it clamps other's roll and clears its upward
        // velocity in the same way.
        other.transform.rotation = Quaternion.AngleAxis(50, Vector3.forward);
        other.velocity = new Vector3(0, 5, 0);
        Frames(1);
        Assert.Equal(30, Vector3.Angle(other.transform.up, Vector3.up), 1);
        Assert.Equal(0, other.velocity.y);
    }

    [Fact]
    public void MinimapDrawsTheTrackAndFollowsTheCar()
    {
        CricuitIndicator ci = null;
        Engine.Build(() =>
        {
            Transform elements = new GameObject("elements").transform;
            // Two street elements each carry a line of length 40 along z, the second starting at z
            // 40, and the container points at them.
            for (int i = 0; i < 2; i++)
            {
                StreetElementComp comp = Scenes.Make(i.ToString(), elements).AddComponent<StreetElementComp>();
                comp.se = (StreetElement)ScriptableObject.CreateInstance(typeof(StreetElement));
                comp.se.s = Line(new Vector3(0, 0, 40 * i), Vector3.forward, 40);
                comp.se.sLeft = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
                comp.se.sRight = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
            }
            new GameObject("cont").AddComponent<StreetElementCompCont>().container = elements;
            new GameObject("camera").AddComponent<Camera>();
            ci = new GameObject("mini").AddComponent<CricuitIndicator>();
            ci.r = Scenes.Make("route", ci.transform).AddComponent<LineRenderer>();
            ci.routeContainer = ci.r.transform;
            ci.carIndicator = Scenes.Make("car mark", ci.routeContainer).transform;
            ci.car = new GameObject("car").transform;
            ci.relativePosition = new Vector3(1, 2, 3);
        });
        Frames(2);

        // The route has four points per element plus the first two repeated at the end, 2 * 4 + 2
        // = 10, which closes the loop.
        Vector3[] points = ci.r.positions;
        Assert.Equal(2 * 4 + 2, points.Length);
        Near(new Vector3(0, 0, 1), points[1], 0.01f);
        Near(new Vector3(0, 0, 7), points[7], 0.01f);
        Near(points[0], points[8]);
        Near(points[1], points[9]);
        // The minimap attaches itself under the camera.
        Assert.Equal("camera", ci.transform.parent.name);

        ci.car.position = new Vector3(10, 5, 20);
        ci.car.rotation = Quaternion.AngleAxis(90, Vector3.up);
        Frames(1);
        // The car at (10, 5, 20) gives a mark at (1, 0, 2), a tenth of x and z with the height
        // dropped; the route container moves the opposite way, so the mark stays over the
        // minimap's origin, which keeps relativePosition.
        Near(new Vector3(1, 0, 2), ci.carIndicator.localPosition);
        Near(new Vector3(-1, 0, -2), ci.routeContainer.localPosition);
        Near(Vector3.zero, ci.carIndicator.position - ci.transform.position);
        Near(new Vector3(1, 2, 3), ci.transform.localPosition);
    }

    [Fact]
    public void ThreeDButtonLightensUnderTheMouseAndReportsAClick()
    {
        GUIAElement2 button = null;
        PressProbe probe = null;
        Engine.Build(() =>
        {
            new GameObject("camera").AddComponent<Camera>();
            // The button is a 3 by 2 box 10 units in front of the camera, and its name g_rl is
            // what a click reports.
            button = Box("g_rl", new Vector3(0, 0, 10), new Vector3(3, 2, 1)).gameObject.AddComponent<GUIAElement2>();
            button.gameObject.AddComponent<MeshRenderer>();
            Scenes.Sk();
            probe = new GameObject("probe").AddComponent<PressProbe>();
        });
        Frames(1);
        Material m = button.renderer.material;
        Assert.Equal(0.4f, m.color.b, 3);

        // (400, 250) is the centre of the 800 by 500 screen, so the mouse ray hits the box, and
        // over five frames blue rises from 0.4 to 0.55.
        Engine.MoveMouse(new Vector2(400, 250));
        Frames(5);
        Assert.True(button.isIn);
        Assert.Equal(0.55f, m.color.b, 3);
        // Moving away clears isIn, and blue eases back down, reaching 0.49 after two frames.
        Engine.MoveMouse(Vector2Zero);
        Frames(2);
        Assert.False(button.isIn);
        Assert.Equal(0.49f, m.color.b, 3);

        probe.seen.Clear();
        // A click just off centre still hits the box and is reported as "g_rl" for one frame.
        Engine.Click(new Vector2(410, 255));
        Frames(2);
        Assert.Equal(new[] { "g_rl", string.Empty }, probe.seen.ToArray());
    }

    static Vector2 Vector2Zero { get { return new Vector2(0, 0); } }

    [Fact]
    public void RaysFindTheNearestHitExceptTheExcludedOnes()
    {
        BoxCollider near = Box("near", new Vector3(0, 0, 5), Vector3.one);
        BoxCollider far = Box("far", new Vector3(0, 0, 10), Vector3.one);
        Box("ignored", new Vector3(0, 0, 7), Vector3.one, 3);
        Ray ray = new Ray(Vector3.zero, Vector3.forward);
        RaycastHit hit = new RaycastHit();

        // The mask ~(1 << 3) drops the layer 3 box at z 7, so the near box is the first hit.
        Assert.True(LineUtils.findMinLinearContactGlobalGlobalExcept(ref hit, ray, 100, ~(1 << 3), null, null));
        Assert.Same(near, hit.collider);
        // Excluding near's transform while using all layers leaves the ignored box as the nearest
        // hit.
        Assert.True(LineUtils.findMinLinearContactGlobalGlobalExcept(ref hit, ray, 100, -1, near.transform, null));
        Assert.Equal("ignored", hit.transform.name);
        // Within 4 units nothing is hit, since near's front face is at z 4.5.
        Assert.False(LineUtils.findMinLinearContactGlobalGlobalExcept(ref hit, ray, 4, -1, null, null));

        Assert.True(LineUtils.findMinLinearContactGlobalGlobal(ref hit, ray, -1));
        Assert.Equal(4.5f, hit.distance, 3);
        // The segment from the origin to z 4 stops short of that face.
        Assert.False(LineUtils.findMinLinearContactGlobalGlobal(ref hit, Vector3.zero, new Vector3(0, 0, 4), -1));

        Transform t = new GameObject("t").transform;
        t.position = new Vector3(0, 0, 2);
        t.rotation = Quaternion.AngleAxis(180, Vector3.up);
        // t sits at z 2 turned 180 degrees, so its local back points along world +z; the hit at
        // world z 4.5 is 2.5 units along it, which is local (0, 0, -2.5), and near's world -z
        // normal becomes local forward.
        Assert.True(LineUtils.findMinLinearContactLocalLocal(ref hit, t, Vector3.zero, Vector3.back * 20, -1));
        Near(new Vector3(0, 0, -2.5f), hit.point);
        Near(Vector3.forward, hit.normal);

        RaycastHit min = new RaycastHit(), max = new RaycastHit();
        // The back side hits as before; the forward side runs towards world -z, where there is no
        // collider, and max.distance is expected to be -10; the call draws two debug lines.
        LineUtils.findSideContacts(t, Vector3.back * 20, Vector3.forward * 20, ref min, ref max, -1);
        Near(new Vector3(0, 0, -2.5f), min.point);
        Assert.Equal(-10, max.distance);
        Assert.Equal(2, Engine.Lines.Count);
    }

    [Fact]
    public void BoxesComeFromMeshesCollidersAndFreeSpace()
    {
        GameObject holder = new GameObject("holder");
        holder.transform.position = new Vector3(10, 0, 0);
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 2, 3) };
        holder.AddComponent<MeshFilter>().mesh = m;
        // Vertices (-1, 0, 0) and (1, 2, 3), offset by the holder's x of 10, give bounds from (9,
        // 0, 0) to (11, 2, 3); an object without a mesh gives zero size.
        Bounds mb = BoundUtilsMesh.boundsFronMeshVertices(holder.transform);
        Near(new Vector3(9, 0, 0), mb.min);
        Near(new Vector3(11, 2, 3), mb.max);
        Near(Vector3.zero, BoundUtilsMesh.boundsFronMeshVertices(new GameObject("empty").transform).size);

        holder.AddComponent<BoxCollider>();
        Scenes.Make("child", holder.transform, new Vector3(2, 0, 0)).AddComponent<BoxCollider>();
        // The holder's unit box spans -0.5 to 0.5 and the child's box at local x 2 reaches 2.5, so
        // the merged bounds run from -0.5 to 2.5 on x; an object with no colliders returns false.
        Assert.True(BoundUtils.getBoundsInLocalSpace(holder.transform, out Bounds local));
        Near(new Vector3(-0.5f, -0.5f, -0.5f), local.min);
        Near(new Vector3(2.5f, 0.5f, 0.5f), local.max);
        Assert.False(BoundUtils.getBoundsInLocalSpace(new GameObject("bare").transform, out local));

        // The layer 3 blocker fills x 0 to 5 of the area that runs from the origin to (10, 0, 0).
        Box("blocker", new Vector3(2.5f, 0, 0), new Vector3(5, 10, 10), 3);
        Bounds area = BoundUtils.MM(Vector3.zero, new Vector3(10, 0, 0));
        bool inside = false;
        // With mask 1 only layer 0 counts, so the blocker is ignored and some of the 30 samples
        // fall below x 5.
        for (int i = 0; i < 30; i++) inside |= BoundUtils.freeRandomPositionInsideBound(area, 0.1f, 1).x < 5;
        Assert.True(inside);
        // With all layers the blocker counts, and with the 0.1 clearance every sample lies beyond
        // x 5.1.
        for (int i = 0; i < 30; i++) Assert.True(BoundUtils.freeRandomPositionInsideBound(area, 0.1f, -1).x > 5.1f);
    }

    [Fact]
    public void ObjectsAreScaledPlacedMovedAndMeasured()
    {
        GameObject cube = new GameObject("cube");
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, 0.5f) };
        cube.AddComponent<MeshFilter>().mesh = m;
        Renderer r = cube.AddComponent<MeshRenderer>();
        // The mesh spans one unit, so the scale becomes the bounds size (4, 2, 6) and the cube
        // moves to the bounds centre.
        BoundUtils.setDimensionFollowingBounds(new Bounds(new Vector3(5, 1, 5), new Vector3(4, 2, 6)), cube.transform, r);
        Near(new Vector3(4, 2, 6), cube.transform.localScale);
        Near(new Vector3(5, 1, 5), cube.transform.position);
        cube.transform.localScale = Vector3.one;
        cube.transform.rotation = Quaternion.AngleAxis(90, Vector3.up);
        // Turned 90 degrees about y, the cube's local x and z swap against the world box, which
        // gives a scale of (6, 2, 4).
        BoundUtils.setDimensionFollowingBounds(new Bounds(Vector3.zero, new Vector3(4, 2, 6)), cube.transform, r);
        Near(new Vector3(6, 2, 4), cube.transform.localScale);

        Transform parent = new GameObject("parent").transform;
        parent.position = new Vector3(0, 3, 0);
        Box("low", new Vector3(0, 1, 0), Vector3.one).transform.parent = parent;
        Box("trigger", new Vector3(0, -4, 0), Vector3.one).transform.parent = parent;
        parent.Find("trigger").collider.isTrigger = true;
        // With the parent at y 3, low's bottom at y 0.5 is 2.5 below it; the trigger's bottom at y
        // -4.5 is 7.5 below and counts only when triggers are included.
        Assert.Equal(-2.5f, Utils.getCollidersRelativeMinY(parent, false), 3);
        Assert.Equal(-7.5f, Utils.getCollidersRelativeMinY(parent, true), 3);

        Rigidbody main = new GameObject("main").AddComponent<Rigidbody>();
        Transform rider = new GameObject("rider").transform;
        rider.rotation = Quaternion.AngleAxis(30, Vector3.up);
        main.velocity = Vector3.one;
        // Both objects move to (1, 2, 3); the rider's 30 degree yaw gains the 90 degree turn to
        // reach 120, and the main body's velocity is cleared.
        Utils.moveObjects(new Vector3(1, 2, 3), Quaternion.AngleAxis(90, Vector3.up), main.transform, rider, null, null, null);
        Near(new Vector3(1, 2, 3), main.transform.position);
        Near(new Vector3(1, 2, 3), rider.position);
        Assert.Equal(120, rider.eulerAngles.y, 1);
        Assert.Equal(Vector3.zero, main.velocity);
    }

    /// <summary>
    /// An empty component whose only use here is to run the coroutine.
    /// </summary>
    class Host : MonoBehaviour
    {
    }

    [Fact]
    public void CameraHelpersPlaceObjectsInViewAndLightsFadeOut()
    {
        Camera cam = new GameObject("camera").AddComponent<Camera>();
        Transform obj = new GameObject("obj").transform;
        obj.position = new Vector3(0, 0, 10);
        Transform target = new GameObject("target").transform;
        // obj is straight ahead, so it projects to the viewport centre (0.5, 0.5); an offset of
        // 0.1 moves target to x 0.6, while an offset of 0.14 is expected to give 0.61.
        Utils.handleGuiObject(target, obj, cam, new Vector2(0.1f, 0));
        Near(new Vector3(0.6f, 0.5f, 0), target.position);
        Utils.handleGuiObject(target, obj, cam, new Vector2(0.14f, 0));
        Near(new Vector3(0.61f, 0.5f, 0), target.position);

        obj.position = new Vector3(3, 0, 10);
        // The billboard goes to obj plus the offset (1, 1), that is (4, 1, 10), and faces along
        // the line from the camera at the origin.
        Utils.handleBilboard(target, obj, cam, new Vector2(1, 1));
        Near(new Vector3(4, 1, 10), target.position);
        Near(new Vector3(4, 1, 10).normalized, target.forward);

        Light lamp = new GameObject("lamp").AddComponent<Light>();
        lamp.intensity = 2;
        RenderSettings.ambientLight = new Color(0.5f, 0.5f, 0.5f);
        Host h = new GameObject("host").AddComponent<Host>();
        // From an intensity of 2, the light is near 1 after 3.5 seconds and at 0 after 3 more, and
        // the ambient red drops to 0.
        h.StartCoroutine(Utils.turnOffLight());
        Engine.Run(3.5f);
        Assert.InRange(lamp.intensity, 0.9f, 1.1f);
        Engine.Run(3);
        Assert.Equal(0, lamp.intensity);
        Assert.Equal(0, RenderSettings.ambientLight.r);
    }
}
