/*
 * Checks the street model and the editor's step chain. A StreetElement derives left and right edge
 * splines, internal and external sides, and pre-point data from its spline and width.
 * StreetElementCompCont gathers the active elements into a shared list. EditorOperator runs its
 * listed active operations when flagged, and SelectSplinesOperation filters child splines by kind.
 * Element wraps a spline with blank edge splines, a width of 12, and a cloned pre-spline for
 * curves only; calculateData fills in the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Street elements and the editor's step chain.</summary>
public class TrackTests : World
{
    static StreetElement Element(Spline s)
    {
        StreetElement se = (StreetElement)ScriptableObject.CreateInstance(typeof(StreetElement));
        se.s = s;
        se.sLeft = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
        se.sRight = (Spline)ScriptableObject.CreateInstance(typeof(Spline));
        // Lines get no sPre. A curve without one is reported by calculateData.
        se.sPre = s.isLinear ? null : s.clone();
        se.streetWidth = 12;
        return se;
    }

    [Fact]
    public void ElementsComputeTheirEdgesAndPrePoint()
    {
        StreetElement left = Element(Arc(Vector3.zero, Vector3.forward, 25, 90));
        // A width of 12 puts the edges 6 to each side. Radius 25 gives 19 on the left edge, which
        // is the inner side of a left turn, and 31 on the right.
        left.calculateData();
        Assert.Same(left.sLeft, left.sInternal);
        Assert.Equal(19, left.sLeft.radiusC, 3);
        Assert.Equal(31, left.sRight.radiusC, 3);
        Near(new Vector3(-6, 0, 0), left.sLeft.initialPoint);
        Near(Vector3.zero, left.prePointReference);
        Near(Vector3.forward, left.prePointReferenceDir);
        // The pre-point end is the arc's end at (-25,0,25).
        Near(new Vector3(-25, 0, 25), left.prePointPrecalculatedEnd, 0.05f);
        Assert.Equal(25, left.maximumRadius, 3);
        Assert.Equal(12, left.streetWidth, 3);
        // The angles come from the left edge just calculated.
        Assert.Equal(-90, left.angleYStart, 2);

        StreetElement right = Element(Arc(Vector3.zero, Vector3.forward, 25, -90));
        right.calculateData();
        // For a right turn the inner side is the right edge.
        Assert.Same(right.sRight, right.sInternal);

        StreetElement straight = Element(Line(Vector3.zero, Vector3.forward, 30));
        straight.calculateData();
        Assert.Same(straight.sLeft, straight.sInternal);
        // On a straight the left edge is taken as internal, and the external right edge ends 6 to
        // the right at z 30.
        Near(new Vector3(6, 0, 30), straight.sExternal.f(1), 0.05f);
        // Every element so far had what it needed, so nothing was logged.
        Assert.Empty(Log());

        // A curve without its pre-spline says so and still gets its edges.
        StreetElement bare = Element(Arc(Vector3.zero, Vector3.forward, 25, 90));
        bare.sPre = null;
        bare.calculateData();
        Assert.Same(bare.sLeft, bare.sInternal);
        Assert.Equal(new[] { "Error: sPre not calculated while it is not linear. ID:0" }, Log());

        // With equal radii, the right edge stays internal.
        right.sLeft.radiusC = right.sRight.radiusC;
        right.setInternalAndExternal();
        Assert.Same(right.sRight, right.sInternal);

        // (1,0,0) and (2,0,1) count as the same side of the zero point, (1,0,0) and (−1,0,0) do
        // not, and a point at zero itself matches no side.
        Assert.True(left.sameSideRespect(new Vector3(1, 0, 0), new Vector3(2, 0, 1), Vector3.zero));
        Assert.False(left.sameSideRespect(new Vector3(1, 0, 0), new Vector3(-1, 0, 0), Vector3.zero));
        Assert.False(left.sameSideRespect(Vector3.zero, new Vector3(1, 0, 0), Vector3.zero));
        Assert.Equal(3, left.calculateRequiredRadius(Vector3.zero, new Vector3(10, 0, 0), new Vector3(3, 0, 4), Vector3.zero), 3);
        // An element whose next is itself is returned by getNext.
        Assert.Same(straight, Next(straight));
    }

    static StreetElement Next(StreetElement e)
    {
        e.next = e;
        return e.getNext();
    }

    [Fact]
    public void TheContainerCollectsTheActiveElementsInOrderAndStaysAlone()
    {
        StreetElementComp[] comps = new StreetElementComp[3];
        Engine.Build(() =>
        {
            GameObject cont = new GameObject("cont");
            for (int i = 0; i < 3; i++)
            {
                comps[i] = Scenes.Make(i.ToString(), cont.transform).AddComponent<StreetElementComp>();
                comps[i].se = Element(Line(new Vector3(0, 0, 10 * i), Vector3.forward, 10));
            }
            // The middle element is inactive. It is left out of the list and gets no sInternal,
            // while element 0 does.
            comps[1].gameObject.active = false;
            cont.AddComponent<StreetElementCompCont>().container = cont.transform;
        });

        Assert.Equal(new[] { comps[0].se, comps[2].se }, StreetElementCompCont.c.elements);
        Assert.Same(comps[0].se.sLeft, comps[0].se.sInternal);
        Assert.Null(comps[1].se.sInternal);

        GameObject second = new GameObject("second");
        second.AddComponent<StreetElementCompCont>();
        Frames(1);
        // A second container is destroyed within a frame.
        Assert.False(second);
    }

    /// <summary>
    /// Records each call as argument name&gt;output name in one static list, which the test clears
    /// before it builds.
    /// </summary>
    class Recorder : EditorOperation
    {
        public static List<string> calls = new List<string>();

        public override void doOperation(Transform argument, Transform output) { calls.Add(argument.name + ">" + output.name); }
    }

    [Fact]
    public void OperatorRunsItsActiveStepsOnceInOrder()
    {
        Recorder.calls.Clear();
        EditorOperator chain = null;
        Transform stuff = null;
        Engine.Build(() =>
        {
            stuff = new GameObject("stuff").transform;
            Scenes.Make("child", stuff);
            Scenes.Make("grandchild", Scenes.Make("child2", stuff).transform);
            chain = new GameObject("chain").AddComponent<EditorOperator>();
            Recorder rec = Scenes.Make("rec", chain.transform).AddComponent<Recorder>();
            ClearChilds clear = Scenes.Make("clear", chain.transform).AddComponent<ClearChilds>();
            // Four steps: record, clear stuff's children, an inactive record, then record again.
            chain.operations = new[]
            {
                new EditorOperationData { function = rec, argument = stuff, output = chain.transform },
                new EditorOperationData { function = clear, argument = stuff },
                new EditorOperationData { function = rec, argument = chain.transform, output = chain.transform, active = false },
                new EditorOperationData { function = rec, argument = chain.transform, output = stuff },
            };
        });

        Engine.EditModeUpdate();
        // Nothing runs until operate is set.
        Assert.Empty(Recorder.calls);

        chain.operate = true;
        Engine.EditModeUpdate();
        Engine.EditModeUpdate();
        // Across two updates the chain runs once: the inactive step is skipped, both of stuff's
        // children are removed, and operate clears itself.
        Assert.Equal(new[] { "stuff>chain", "chain>stuff" }, Recorder.calls);
        Assert.Equal(0, stuff.childCount);
        Assert.False(chain.operate);

        chain.operate2 = true;
        Frames(1);
        // operate2 runs the chain again on the next frame, adding 2 calls for a total of 4, and
        // also clears itself.
        Assert.Equal(4, Recorder.calls.Count);
        Assert.False(chain.operate2);
    }

    [Fact]
    public void SplineSelectionKeepsTheChosenKinds()
    {
        SelectSplinesOperation select = new GameObject("select").AddComponent<SelectSplinesOperation>();
        select.target = new GameObject("target").transform;
        Spline[] kinds = { Line(Vector3.zero, Vector3.forward, 5), Arc(Vector3.zero, Vector3.forward, 5, 90), Line(Vector3.zero, Vector3.forward, 5) };
        foreach (Spline s in kinds) Scenes.Make("s", select.target).AddComponent<SplineComponent>().s = s;

        // With no kind selected, nothing is returned.
        Assert.Empty(select.getElements());
        select.selectLines = true;
        SplineComponent[] lines = select.getElements();
        // Lines only: kinds 0 and 2, in child order.
        Assert.Equal(new[] { kinds[0], kinds[2] }, SplineComponent.getSplines(lines));
        select.selectCurved = true;
        Assert.Equal(3, select.getElements().Length);
        select.selectLines = false;
        Assert.Same(kinds[1], select.getElements()[0].s);
    }
}
