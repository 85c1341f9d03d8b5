/*
 * Tree builds the hierarchy that most tests share: root holds item1 (with child item2), other and
 * the inactive item3, and item1, item2 and other carry BoxColliders. The tests check lookups by
 * name, prefix, parent and path in Utils and Utils2, the maps from colliders to components, the
 * cleaning of children and CachedBehaviour. They also check the counts and end points of debug
 * lines, which Engine.Lines records as start/end pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The helpers on objects: lookups, paths, cleaning, dictionaries, caches and the debug drawings.</summary>
public class ObjectTests : World
{
    Transform root, a, b, c, hidden;

    void Tree()
    {
        root = new GameObject("root").transform;
        a = Scenes.Make("item1", root).transform;
        b = Scenes.Make("item2", a).transform;
        c = Scenes.Make("other", root).transform;
        hidden = Scenes.Make("item3", root).transform;
        hidden.gameObject.active = false;
        a.gameObject.AddComponent<BoxCollider>();
        b.gameObject.AddComponent<BoxCollider>();
        c.gameObject.AddComponent<BoxCollider>();
    }

    [Fact]
    public void LookupsFindByNamePrefixParentAndPath()
    {
        Tree();
        // With the last argument true, "item" matches by prefix; the inactive item3 is added only
        // when the fourth argument is true.
        Assert.Equal(new[] { a, b }, Utils.findObject("item", typeof(Transform), root, false, true));
        Assert.Equal(new[] { a, b, hidden }, Utils.findObject("item", typeof(Transform), root, true, true));
        Assert.Equal(new[] { c }, Utils.findObject("other", typeof(Transform), root, false, false));
        // A null name matches everything, root included, giving root, item1, item2, other and
        // item3.
        Assert.Equal(5, Utils.findObject(null, typeof(Transform), root, true, false).Length);
        // A null parent searches the whole scene.
        Assert.Equal(new[] { b }, Utils.findObject("item2", typeof(Transform), null, false, false));
        Assert.Equal(a, Utils.findSingleObject("item1", typeof(Transform), null, false));
        Assert.Null(Utils.findSingleObject("none", typeof(Transform), root, false));

        // Utils2 leaves out the parent's own component, and only that.
        Assert.Equal(new[] { b.GetComponent<BoxCollider>() }, Utils2<BoxCollider>.findObject("item", a, false, true));
        // root has no collider itself, so the three children's colliders come back.
        Assert.Equal(new[] { a.GetComponent<BoxCollider>(), b.GetComponent<BoxCollider>(), c.GetComponent<BoxCollider>() }, Utils2<BoxCollider>.findObject(null, root, false, false));
        Assert.Equal(new[] { a.GetComponent<BoxCollider>() }, Utils2<BoxCollider>.findObject("item1", root, false, false));
        Assert.Empty(Utils2<Rigidbody>.findObject(null, root, false, false));
        Assert.Equal(new[] { c.GetComponent<BoxCollider>() }, Utils2<BoxCollider>.findObject("other", null, false, false));
        Assert.Equal(3, Utils2<BoxCollider>.findObject(null, null, false, false).Length);

        Assert.Equal(b, Utils.FindDescendant(root, "item2"));
        Assert.Null(Utils.FindDescendant(root, "nothing"));
        // The full path starts and ends with '/', while the relative path has neither and is empty
        // from an object to itself.
        Assert.Equal("/root/item1/item2/", Utils.getPathFromRootToObject(b));
        Assert.Equal("item1/item2", Utils.getPathToChildren(root, b));
        Assert.Equal(string.Empty, Utils.getPathToChildren(b, b));
        // leaf has no collider, so the search climbs to item2's.
        Assert.Same(b.GetComponent<BoxCollider>(), Utils.getComponentInParent<BoxCollider>(Scenes.Make("leaf", b).transform));
        Assert.Null(Utils.getComponentInParent<Camera>(b));
    }

    [Fact]
    public void CollidersGroupUnderTheirComponentsAndDictionariesFill()
    {
        Tree();
        Rigidbody ra = a.gameObject.AddComponent<Rigidbody>();
        Rigidbody rb = b.gameObject.AddComponent<Rigidbody>();
        // Each collider maps to the nearest Rigidbody above it, so item2's maps to its own body,
        // not item1's; other has none and is left out.
        Dictionary<Collider, Rigidbody> lookup = Utils.getLookupCollidersForComponentInChildren<Rigidbody>(root);
        Assert.Same(ra, lookup[a.GetComponent<Collider>()]);
        Assert.Same(rb, lookup[b.GetComponent<Collider>()]);
        Assert.False(lookup.ContainsKey(c.GetComponent<Collider>()));
        Assert.Equal(3, Utils.getAllColliders(root).Length);
        Assert.Equal(3, Utils.getAllCollidersDict(root).Count);

        Light owner = root.gameObject.AddComponent<Light>();
        Dictionary<BoxCollider, Light> d = new Dictionary<BoxCollider, Light>();
        // Starting at item1, its BoxCollider and item2's are both mapped to the given Light.
        FillDictionaryWithComponents<BoxCollider, Light>.doOp(d, a, owner);
        Assert.Equal(2, d.Count);
        Assert.Same(owner, d[b.GetComponent<BoxCollider>()]);

        CachedBehaviour cache = a.gameObject.AddComponent<CachedBehaviour>();
        // initCache fills the cached transform and rigidbody from the same object.
        cache.initCache();
        Assert.Same(a, cache.ctransform);
        Assert.Same(ra, cache.crigidbody);
    }

    [Fact]
    public void CleaningRemovesTheDescendantsButKeepsTheParent()
    {
        Tree();
        Utils.cleanChild(root);
        // Only active descendants are gathered, so an inactive child stays.
        Assert.Equal(1, root.childCount);
        Assert.True(root && hidden);
        Assert.False(b);

        // A new Tree is built because the first root has lost children; removeAllChildren also
        // removes the inactive one.
        Tree();
        Utils.removeAllChildren(root);
        Assert.Equal(0, root.childCount);
        Assert.False(hidden);
    }

    [Fact]
    public void DebugDrawingsKeepTheirSegments()
    {
        Circles.drawCenterAndRadius(Vector3.zero, 2, Color.red);
        // A full circle is drawn as 359 segments, and the first starts at the radius on x.
        Assert.Equal(359, Engine.Lines.Count);
        Near(new Vector3(2, 0, 0), Engine.Lines[0].Key);
        Engine.Lines.Clear();
        // An arc from 300 to 30 degrees gives 89 segments; its start (0, 0.5, -0.866) is the 300
        // degree point of the unit circle in the ZY plane.
        Circles.drawCenterAndRadiusZY(Quaternion.identity, Vector3.zero, 1, 300, 30, Color.red);
        Assert.Equal(89, Engine.Lines.Count);
        Near(new Vector3(0, 0.5f, -0.866f), Engine.Lines[0].Key);
        Engine.Lines.Clear();
        Circles.drawCenterAndRadiusZY(Quaternion.identity, Vector3.zero, 1, Color.red);
        Circles.drawPointTangentAngleAndRadius(Vector3.zero, 0, 5, Color.red);
        Assert.Equal(359 + 1 + 359, Engine.Lines.Count);
        Engine.Lines.Clear();

        Utils.drawCross(Vector3.zero, 1, Color.red);
        Utils.drawSquare(Vector3.zero, 1, Color.red);
        Utils.drawBound(new Bounds(Vector3.zero, Vector3.one), Color.red);
        Utils.drawConnectedPointsWithCrosses(new[] { Vector3.zero, Vector3.one, Vector3.up }, Color.red);
        // Counts per call: cross 3 lines, square 4, box edges 12, and for three points 2
        // connecting lines plus 3 crosses of 3 lines each.
        Assert.Equal(3 + 4 + 12 + 2 + 9, Engine.Lines.Count);
        Near(new Vector3(-1, 0, 0), Engine.Lines[0].Key);
        // Lines[3] is the square's first segment, the first line after the cross.
        Near(new Vector3(1, 0, -1), Engine.Lines[3].Value);
        Engine.Lines.Clear();

        Transform t = new GameObject("t").transform;
        t.position = new Vector3(10, 0, 0);
        // From t at (10, 0, 0), the 90 degree line of length 2 ends at (12, 0, 0); each
        // lineDirection ends at the position plus its direction, and the two-direction form adds
        // both.
        Utils.drawLine(t, 90, 2, Color.red);
        Utils.lineDirection(t, Vector3.up, Color.red);
        Utils.lineDirection(t, Vector3.forward, Vector3.up, Color.red);
        Near(new Vector3(12, 0, 0), Engine.Lines[0].Value);
        Near(new Vector3(10, 1, 0), Engine.Lines[1].Value);
        Near(new Vector3(10, 1, 1), Engine.Lines[2].Value);
    }
}
