/*
 * Runs the editor tools on small built scenes. ExtruderRect and ExtruderRectOnTerrain build
 * rectangular-section meshes along splines. PlaceObjectsOnSpline spreads copies of a prefab along
 * the splines. MeshOnTerrain raises a terrain to a mesh, with DrawMesh filling per-row x ranges
 * from triangle edges. StreetMapColliderCreate bakes street meshes into a grid that
 * StreetColliderMap reads. Each tool is called directly through doOperation(source, output), and
 * is also run by setting operate and stepping an edit-mode update, in which case it works on the
 * splines beneath itself.
 */
using UnityEngine;
using Xunit;

/// <summary>Extrusion, objects along splines, meshes stamped into a terrain, the street map.</summary>
public class ToolTests : World
{
    static Transform Splines(params Spline[] splines)
    {
        Transform t = new GameObject("splines").transform;
        // Each spline hangs on its own child, named by its index, with a SplineComponent.
        for (int i = 0; i < splines.Length; i++) Scenes.Make(i.ToString(), t).AddComponent<SplineComponent>().s = splines[i];
        return t;
    }

    /// <summary>
    /// Heights are fractions of the size's y of 10, so 0.5 puts the surface at 5 and 0.3 at 3. The
    /// 65 samples over a 64-wide terrain are 1 apart.
    /// </summary>
    static Terrain Land(float height, float size)
    {
        Terrain t = new GameObject("terrain").AddComponent<Terrain>();
        t.gameObject.AddComponent<TerrainCollider>();
        t.terrainData = new TerrainData();
        t.terrainData.heightmapResolution = 65;
        t.terrainData.size = new Vector3(size, 10, size);
        float[,] h = new float[65, 65];
        for (int z = 0; z < 65; z++)
            for (int x = 0; x < 65; x++) h[z, x] = height;
        t.terrainData.SetHeights(0, 0, h);
        return t;
    }

    static GameObject Piece(bool collider)
    {
        GameObject p = Scenes.Prefab("piece");
        p.AddComponent<MeshFilter>();
        // The extruder fills this collider with the mesh it builds.
        if (collider) p.AddComponent<MeshCollider>();
        return p;
    }

    [Fact]
    public void ExtruderMakesOneMeshAPieceWithItsCountsNormalsAndCollider()
    {
        ExtruderRect ex = null;
        Transform src = null, road = null;
        Engine.Build(() =>
        {
            src = Splines(Line(Vector3.zero, Vector3.forward, 10), Arc(new Vector3(0, 0, 10), Vector3.forward, 10, 90));
            road = new GameObject("road").transform;
            ex = new GameObject("ex").AddComponent<ExtruderRect>();
            ex.suffix = "@";
            ex.dimX = 4;
            ex.dimY = 1;
            // offsetX −2 with dimX 4 centres the section on the spline, from x −2 to 2.
            ex.offsetX = -2;
            ex.objToUse = Piece(true).transform;
            ex.numberOfZLines = 2;
            ex.numberOfXLines = 4;
        });
        ex.doOperation(src, road);

        // Output gets one child per spline, named suffix plus index.
        Assert.Equal(2, road.childCount);
        MeshFilter mf = road.Find("@0").GetComponent<MeshFilter>();
        Mesh m = mf.sharedMesh;
        // 2 rings of 6 vertices give 12. In the 42 indices, the (4 − 1) * 2 term is two triangles
        // for each of the 3 gaps between the 4 x lines.
        Assert.Equal(12, m.vertices.Length);
        Assert.Equal(((4 - 1) * 2 + 2 + 2 + 4) * 3, m.triangles.Length);
        Assert.Equal(12, m.uv.Length);
        Assert.Same(m, road.Find("@0").GetComponent<MeshCollider>().sharedMesh);
        Near(new Vector3(-2, 0, 0), m.vertices[0], 0.02f);
        // Vertex 10 lies on the second ring: 2 right, 1 up and 10 along.
        Near(new Vector3(2, 1, 10), m.vertices[10], 0.02f);
        // A side vertex faces sideways, on both sides of every ring, a top vertex up.
        Near(0, m.normals[0].z);
        Near(1, Mathf.Abs(m.normals[0].x));
        Near(1, Mathf.Abs(m.normals[11].x));
        Near(Vector3.up, m.normals[2]);
        Assert.NotNull(road.Find("@1"));

        // Ticked on its own, it extrudes the splines under itself; many rings fit.
        src.parent = ex.transform;
        // 130 rings of 6 give 780 vertices.
        ex.numberOfZLines = 130;
        ex.suffix = "tick";
        ex.operate = true;
        Engine.EditModeUpdate();
        Assert.Equal(130 * 6, GameObject.Find("tick0").GetComponent<MeshFilter>().sharedMesh.vertices.Length);

        Terrain land = Land(0.5f, 64);
        ExtruderRectOnTerrain onLand = new GameObject("kerb").AddComponent<ExtruderRectOnTerrain>();
        onLand.objToUse = Piece(false).transform;
        onLand.numberOfZLines = 2;
        onLand.numberOfXLines = 2;
        onLand.dimX = 1;
        onLand.dimY = 1;
        onLand.terrain = land;
        onLand.incHeight = 1;
        onLand.doOperation(src, road);
        // The surface at 5 plus incHeight 1 puts every vertex at 6.
        Assert.All(road.Find("0").GetComponent<MeshFilter>().sharedMesh.vertices, v => Assert.Equal(6, v.y, 3));
        onLand.centralPointOnly = true;
        onLand.suffix = "c";
        onLand.doOperation(src, road);
        // With centralPointOnly, vertex 1 ends at 7 instead of 6.
        Assert.Equal(7, road.Find("c0").GetComponent<MeshFilter>().sharedMesh.vertices[1].y, 3);
    }

    [Fact]
    public void ObjectsAreSpacedEvenlyFacingAlongTheSplinesOnTheTerrain()
    {
        PlaceObjectsOnSpline place = null;
        Transform src = null, target = null;
        Spline arc = Arc(new Vector3(0, 0, 10), Vector3.forward, 10, 90);
        Engine.Build(() =>
        {
            src = Splines(Line(Vector3.zero, Vector3.forward, 10), arc);
            target = new GameObject("lamps").transform;
            place = new GameObject("place").AddComponent<PlaceObjectsOnSpline>();
            place.objToPlace = Scenes.Prefab("lamp").transform;
            place.prefix = "lamp";
            place.numberOfObjectToPlace = 2;
            // An offset of (2, 0) puts each object 2 to the right of its spline, so spacing
            // follows the shifted path, 10 + 18.83 long.
            place.offset = new Vector2(2, 0);
        });
        place.doOperation(src, target);

        Assert.Equal(2, target.childCount);
        Transform first = target.Find("lamp0"), second = target.Find("lamp1");
        Near(new Vector3(2, 0, 0), first.position);
        Near(Vector3.forward, first.forward);
        // Shifted 2 to the right the arc has radius 12 and length 18.83: half of 28.83 is 4.41 into it.
        float c = 4.415f / 18.83f;
        // The second object sits 90c degrees round the arc at radius 12 and faces along the
        // unshifted arc's direction at c.
        Near(arc.center + Quaternion.AngleAxis(-90 * c, Vector3.up) * new Vector3(12, 0, 0), second.position, 0.05f);
        Near(arc.f1(c), second.forward, 0.02f);
        // Placing leaves the source arc's radius at 10.
        Assert.Equal(10, arc.radius);

        place.terrain = Land(0.3f, 64);
        place.rotation = new Vector3(0, 90, 0);
        place.numberOfObjectToPlace = 1;
        place.prefix = "t";
        place.doOperation(src, target);
        // The terrain at 0.3 gives y 3, and the rotation of (0,90,0) turns the object's forward
        // from +z to +x.
        Assert.Equal(3, target.Find("t0").position.y, 3);
        Near(Vector3.right, target.Find("t0").forward);

        // Ticked on its own, it places along the splines under itself.
        src.parent = place.transform;
        place.prefix = "tick";
        place.operate = true;
        Engine.EditModeUpdate();
        Assert.NotNull(GameObject.Find("tick0"));
    }

    [Fact]
    public void AFlatMeshRaisesTheTerrainUnderItAndSmoothsItsBorder()
    {
        Terrain land = Land(0, 64);
        GameObject quad = new GameObject("quad");
        Mesh m = new Mesh();
        // A square from 20 to 40 at y 2, on a 64 by 64 terrain that is 10 high.
        m.vertices = new[] { new Vector3(20, 2, 20), new Vector3(20, 2, 40), new Vector3(40, 2, 40), new Vector3(40, 2, 20) };
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        quad.AddComponent<MeshFilter>().mesh = m;
        MeshOnTerrain stamp = new GameObject("stamp").AddComponent<MeshOnTerrain>();

        stamp.doOperation(quad.transform, land.transform);

        // 2/10 − 1/64 = 0.2 − 0.015625 = 0.184375 in normalised heights.
        float top = 2 / 10f - 1 / 64f;
        float[,] h = land.terrainData.GetHeights(0, 0, 65, 65);
        // Heights are indexed [z, x] at spacing 1. [30,30] and [21,39] lie under the square, [5,5]
        // and [30,50] lie away from it, and [30,18], 2 left of its edge, lies in the smoothed band
        // between 0 and top.
        Assert.Equal(top, h[30, 30], 4);
        Assert.Equal(top, h[21, 39], 4);
        Assert.Equal(0, h[5, 5]);
        Assert.Equal(0, h[30, 50]);
        Assert.InRange(h[30, 18], 0.001f, top - 0.001f);

        // A mesh in the terrain's corner is stamped and smoothed as well.
        m.vertices = new[] { new Vector3(0, 2, 0), new Vector3(0, 2, 10), new Vector3(10, 2, 10), new Vector3(10, 2, 0) };
        GameObject corner = new GameObject("corner");
        corner.AddComponent<MeshFilter>().mesh = m;
        stamp.doOperation(corner.transform, land.transform);
        // Sample [5,5] now lies under the corner mesh.
        Assert.Equal(top, land.terrainData.GetHeights(0, 0, 65, 65)[5, 5], 4);

        DrawMesh.MeshBorderData b = new DrawMesh.MeshBorderData();
        // This triangle returns 2 and fills row 0 from x 0 to 10. A triangle in the vertical plane
        // x = 0 returns 0.
        Assert.Equal(2, DrawMesh.storeTriangleBorder(Vector3.zero, new Vector3(0, 0, 10), new Vector3(10, 0, 0), b));
        Assert.Equal(0, b.borderMin[0].x);
        Assert.Equal(10, b.borderMax[0].x);
        Assert.Equal(0, DrawMesh.storeTriangleBorder(Vector3.zero, new Vector3(0, 5, 0), new Vector3(0, 0, 10), b));
        // A flat edge widens its row to both its ends, keeping what the row held.
        b.clearBorder();
        // The edge from 8 to 2 in row 3 returns 0 and sets the row to 2..8. The inner edge from 5
        // to 6 then leaves it unchanged.
        Assert.Equal(0, DrawMesh.storeBorder(new Vector3(8, 0, 3), new Vector3(2, 0, 3), b));
        DrawMesh.storeBorder(new Vector3(5, 0, 3), new Vector3(6, 0, 3), b);
        Assert.Equal(2, b.borderMin[3].x);
        Assert.Equal(8, b.borderMax[3].x);
    }

    [Fact]
    public void StreetMapReadsTheStreetNumberUnderAPoint()
    {
        StreetColliderMap map = null;
        Engine.Build(() =>
        {
            Transform road = new GameObject("road").transform;
            // @3 covers x 0..20 and @7 covers x 80..100, both over z 0..100.
            Street(road, "@3", 0, 0, 20, 100);
            Street(road, "@7", 80, 0, 100, 100);
            map = new GameObject("map").AddComponent<StreetColliderMap>();
            Scenes.Make("DebugStreetColliderMap", map.transform).AddComponent<MeshRenderer>();
            StreetMapColliderCreate create = new GameObject("create").AddComponent<StreetMapColliderCreate>();
            // A 64 by 32 grid. Only children whose names start with @ are baked, and each stores
            // the number after the @.
            create.dimX = 64;
            create.dimZ = 32;
            create.startsWith = "@";
            create.doOperation(road, map.transform);
        });
        Frames(1);

        Assert.Equal(3, map.getColliderMapValue(new Vector3(10, 0, 50)));
        Assert.Equal(3, map.getColliderMapValue(new Vector3(15, 0, 90)));
        Assert.Equal(7, map.getColliderMapValue(new Vector3(90, 0, 70)));
        // Points between the streets and points outside the map read 255.
        Assert.Equal(255, map.getColliderMapValue(new Vector3(50, 0, 50)));
        Assert.Equal(255, map.getColliderMapValue(new Vector3(-50, 0, 50)));

        // toDebug draws the map into the DebugStreetColliderMap texture on the next frame and
        // clears itself.
        map.toDebug = true;
        Frames(1);
        Texture2D tex = (Texture2D)map.transform.Find("DebugStreetColliderMap").renderer.material.mainTexture;
        Color[] px = tex.GetPixels(0);
        // A pixel's index is x + (z << 6) with 64 columns. Cell (5,16) lies on @3 and is white;
        // cell (32,16) lies between the streets and is transparent.
        Assert.Equal(Color.white, px[5 + (16 << 6)]);
        Assert.Equal(0, px[32 + (16 << 6)].a);
        Assert.False(map.toDebug);
    }

    static void Street(Transform road, string name, float x0, float z0, float x1, float z1)
    {
        Mesh m = new Mesh();
        m.vertices = new[] { new Vector3(x0, 0, z0), new Vector3(x0, 0, z1), new Vector3(x1, 0, z1), new Vector3(x1, 0, z0) };
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        Scenes.Make(name, road).AddComponent<MeshFilter>().mesh = m;
    }
}
