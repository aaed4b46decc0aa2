/*
 * Covers the shared helper extensions: name formatting and lookup, collection and dictionary
 * copying, vector and rect conversions, animator instruction strings, mesh copy and append,
 * resource folder lookup, Box2D geometry and 2D physics queries, direction enums, path conversion
 * and gizmo drawing. Tests that create game objects or register resources call EngineHost.Reset
 * first. Near compares vectors within a tolerance because rotated results carry rounding error.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class HelperTests
{
    /// <summary>
    /// Calls each CustomGizmos routine from inside the gizmo pass, including a disc with a zero
    /// normal. done lets the test confirm the pass reached the end.
    /// </summary>
    class GizmoDrawer : MonoBehaviour
    {
        public bool done;

        void OnDrawGizmos()
        {
            CustomGizmos.DrawWireShape(Vector3.zero, Vector3.up, Vector3.right);
            CustomGizmos.DrawWireDisc(Vector3.zero, Vector3.forward, 1);
            CustomGizmos.DrawWireDisc(Vector3.zero, Vector3.zero, 1);
            CustomGizmos.DrawCylinder(Vector3.zero, 2, 1, Quaternion.Euler(30, 0, 0));
            CustomGizmos.DrawCylinder(Vector3.zero, 2, 1, false);
            CustomGizmos.DrawCylinder(Vector3.zero, new Vector3(1, 2, 3), 0.5f);
            CustomGizmos.DrawCone(Vector3.zero, 1, Vector3.up * 2, 0);
            new Box2D(Vector2.zero, Vector2.one).DrawGizmo(transform.position);
            done = true;
        }
    }

    /// <summary>
    /// Creates a bare ScriptableObject with the given name, for the name-lookup and resource tests.
    /// </summary>
    static ScriptableObject Named(string name)
    {
        var so = ScriptableObject.CreateInstance<ScriptableObject>();
        so.name = name;
        return so;
    }

    /// <summary>
    /// Passes within 1e-4 of distance. The failure message shows both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, $"{expected} != {actual}");

    [Fact]
    public void NameHelpersNicifyAndMatchIgnoringCaseAndSpaces()
    {
        // Nicify puts a space at each case change, keeps a run of capitals together ("HTML" before
        // "Parser") and capitalises the first letter. Simplify lowercases and drops spaces.
        Assert.Equal("HTML Parser Id", "HTMLParserId".Nicify());
        Assert.Equal("My Value", "myValue".Nicify());
        Assert.Equal("mainmenu", "Main Menu".Simplify());

        var menu = Named("Main Menu");
        var items = new List<ScriptableObject> { Named("Other"), menu };
        // Lookups match on the simplified name, so case and spaces are ignored. On a miss, the out
        // value and GetObjectByName both give null.
        Assert.True(items.ContainsObjectWithName("mainmenu"));
        Assert.True(items.ContainsObjectWithName("MAIN menu", out var found));
        Assert.Same(menu, found);
        Assert.Same(menu, items.GetObjectByName("main menu"));
        Assert.False(items.ContainsObjectWithName("Missing", out found));
        Assert.Null(found);
        Assert.Null(items.GetObjectByName("Missing"));
    }

    [Fact]
    public void CollectionHelpersCopyMergeExtractAndInvert()
    {
        Assert.Equal(new List<int> { 1, 2 }, ExtensionMethods.ToList(new HashSet<int> { 1, 2 }));
        Assert.Equal(new List<int> { 3, 4 }, ExtensionMethods.ToList((IEnumerable<int>)new[] { 3, 4 }));

        int[] source = { 1, 2, 3 };
        // Copy gives a separate array, so writing to it leaves source unchanged.
        int[] copy = source.Copy();
        copy[0] = 9;
        Assert.Equal(new[] { 1, 2, 3 }, source);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, ExtensionMethods.UnionArray(source, new List<int> { 4, 5 }));
        Assert.Equal(new[] { 1, 2, 3, 7 }, ExtensionMethods.UnionArray(source, 7));
        // Add returns a new array each time and does not change source, as the
        // ExtractListFromCollection result on the next line shows.
        Assert.Equal(new[] { 1, 2, 3, 7, 4, 5 }, source.Add(7).Add(new List<int> { 4, 5 }));
        Assert.Equal(new List<string> { "1", "2", "3" }, source.ExtractListFromCollection(i => i.ToString()));

        // The out index is the first match (1 for the repeated "b") and is 0 when nothing matches.
        Assert.True(source.Contains(3, out int index));
        Assert.Equal(2, index);
        Assert.False(source.Contains(8, out index));
        Assert.Equal(0, index);
        Assert.True(new List<string> { "a", "b", "b" }.Contains("b", out index));
        Assert.Equal(1, index);
        Assert.False(new List<string> { "a" }.Contains("z", out index));

        var dict = new Dictionary<string, int> { ["a"] = 1, ["b"] = 2, ["c"] = 1 };
        // The copies of Dictionary and SerializedDictionary are independent: changing or removing
        // in the copy leaves the original as it was.
        var dictCopy = dict.Copy();
        dictCopy["a"] = 5;
        Assert.Equal(1, dict["a"]);
        Assert.Equal(3, dictCopy.Count);
        var serialized = new SerializedDictionary<string, int> { ["k"] = 4 };
        var serializedCopy = serialized.Copy();
        serializedCopy.Remove("k");
        Assert.Equal(4, serialized["k"]);

        // Groups keys by value. Keys that share the value 1 come out in insertion order, "a" then
        // "c".
        var inverse = dict.InverseDictionnary();
        Assert.Equal(new List<string> { "a", "c" }, inverse[1]);
        Assert.Equal(new List<string> { "b" }, inverse[2]);
    }

    [Fact]
    public void VectorAndRectHelpersConvertAndMeasure()
    {
        // The panel uses the default centred pivot and anchors, so a 4x2 rect at (10,20) starts at
        // (8,19).
        EngineHost.Reset();
        var parent = new GameObject("Canvas");
        parent.transform.position = new Vector3(10, 20, 0);
        var rt = new GameObject("Panel", typeof(RectTransform)).GetComponent<RectTransform>();
        rt.SetParent(parent.transform, false);
        rt.sizeDelta = new Vector2(4, 2);

        Rect world = rt.WorldSpaceRect();
        Assert.Equal(new Vector2(8, 19), world.position);
        Assert.Equal(new Vector2(4, 2), world.size);
        // The point is clamped into the rect and projected onto its plane: (15,30,5) → (12,21,0).
        // A point already inside the rect only loses its depth.
        Near(new Vector3(12, 21, 0), rt.NearestPoint(new Vector3(15, 30, 5)));
        Near(new Vector3(9, 20, 0), rt.NearestPoint(new Vector3(9, 20, -3)));
        // After a 90° turn about z, the width runs along y, so the rect covers x 9..11 and y
        // 18..22. The origin clamps to the corner (9,18).
        parent.transform.rotation = Quaternion.Euler(0, 0, 90);
        Near(new Vector3(9, 18, 0), rt.NearestPoint(new Vector3(0, 0, 0)));
        // Turned round the vertical axis, the rect's width runs along world z.
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        // x is pinned to the plane at 10, y is clamped to 19..21, and z is clamped to -2..2.
        Near(new Vector3(10, 21, -1), rt.NearestPoint(new Vector3(15, 30, -1)));
        Near(new Vector3(10, 19, 2), rt.NearestPoint(new Vector3(4, 0, 5)));

        var rect = new Rect(0, 0, 4, 2);
        // (7,1) clamps to (4,1). For (7,6) the nearest point is (4,2), so the distance is
        // sqrt(3²+4²) = 5.
        Assert.Equal(new Vector2(4, 1), rect.NearestPoint(new Vector2(7, 1)));
        Assert.Equal(new Vector2(1, 1), rect.NearestPoint(new Vector2(1, 1)));
        Assert.Equal(5f, rect.Distance(new Vector2(7, 6)), 4);
        Assert.Equal(0f, rect.Distance(new Vector2(2, 1)));
        Assert.Equal(rect, rect.ToVector().ToRect());

        // Pair and Triple conversions round-trip for both float and int vectors.
        Assert.Equal(new Vector2(1, 2), new Vector2(1, 2).ToPair().ToVector());
        Assert.Equal(new Vector2Int(3, 4), new Vector2Int(3, 4).ToPair().ToVector());
        Assert.Equal(new Vector2(5, 6), new Pair<float, float>(5, 6).ToVector());
        Assert.Equal(new Vector3(1, 2, 3), new Vector3(1, 2, 3).ToTriple().ToVector());
        Assert.Equal(new Vector3Int(1, 2, 3), new Vector3Int(1, 2, 3).ToTriple().ToVector());
        Assert.Equal(new Vector3Int(4, 5, 6), new Triple<int, int, int>(4, 5, 6).ToVector());
    }

    [Fact]
    public void AnimatorSetParameterFollowsInstructions()
    {
        EngineHost.Reset();
        var animator = new GameObject("Door").AddComponent<Animator>();
        // Instructions are "type,name,value". For bool, "invert" flips the current value. For
        // triggers, "set" and "reset" drive the trigger.
        animator.SetParameter("float,speed,2");
        animator.SetParameter("int,count,3");
        animator.SetParameter("bool,open,true");
        Assert.Equal(2f, animator.GetFloat("speed"));
        Assert.Equal(3, animator.GetInteger("count"));
        Assert.True(animator.GetBool("open"));
        animator.SetParameter("bool,open,invert");
        Assert.False(animator.GetBool("open"));

        animator.SetTrigger("go");
        animator.SetParameter("trigger,go,set");
        Assert.True(animator.IsTriggerSet("go"));
        animator.SetParameter("trigger,go,reset");
        Assert.False(animator.IsTriggerSet("go"));

        // An unparsable value and a missing value both leave count at 3 and log no error.
        animator.SetParameter("int,count,x");
        animator.SetParameter("int,count");
        Assert.Equal(3, animator.GetInteger("count"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MeshCopyAndAppendOffsetTrianglesAndPadChannels()
    {
        // The base mesh has uv and uv2 but no colours. The appended mesh has colours but no uvs.
        var baseMesh = new Mesh
        {
            vertices = new[] { Vector3.zero, Vector3.up, Vector3.right },
            triangles = new[] { 0, 1, 2 },
            uv = new[] { Vector2.zero, Vector2.up, Vector2.right },
            uv2 = new[] { Vector2.one, Vector2.up, Vector2.right },
        };
        var copy = baseMesh.Copy();
        Assert.Equal(baseMesh.vertices, copy.vertices);
        Assert.Equal(baseMesh.triangles, copy.triangles);
        Assert.Equal(baseMesh.uv, copy.uv);
        Assert.Equal(baseMesh.uv2, copy.uv2);

        var added = new Mesh
        {
            vertices = new[] { Vector3.one, Vector3.forward, new Vector3(0, 0, -1) },
            triangles = new[] { 2, 1, 0 },
            colors = new[] { new Color(1, 0, 0, 1), new Color(1, 0, 0, 1), new Color(1, 0, 0, 1) },
        };
        // Appended vertices follow the existing three, so their triangle indices shift by 3 (2,1,0
        // → 5,4,3). A channel missing on either side is padded to 6 entries, and existing uv
        // values stay in place. The earlier copy still has 3 vertices, so it does not share data
        // with the base.
        baseMesh.Append(added);
        Assert.Equal(6, baseMesh.vertexCount);
        Assert.Equal(Vector3.one, baseMesh.vertices[3]);
        Assert.Equal(new[] { 0, 1, 2, 5, 4, 3 }, baseMesh.triangles);
        Assert.Equal(6, baseMesh.colors.Length);
        Assert.Equal(new Color(1, 0, 0, 1), baseMesh.colors[5]);
        Assert.Equal(6, baseMesh.uv.Length);
        Assert.Equal(Vector2.up, baseMesh.uv[1]);
        Assert.Equal(6, baseMesh.uv2.Length);
        Assert.Equal(3, copy.vertexCount);
    }

    [Fact]
    public void ResourcesHelperAddsMissingItemsFromFolder()
    {
        EngineHost.Reset();
        var a = Named("a");
        var b = Named("b");
        var gone = Named("gone");
        // "Other/c" is outside the Pictures folder. "gone" is destroyed before the call.
        EngineHost.RegisterResource("Pictures/a", a);
        EngineHost.RegisterResource("Pictures/b", b);
        EngineHost.RegisterResource("Other/c", Named("c"));
        Object.DestroyImmediate(gone);

        var list = new List<ScriptableObject> { a, null, gone };
        // The null and destroyed entries are dropped, a is kept once, b is added from the folder,
        // and c is not.
        list.GetMissingItemsFromRessource("Pictures");
        Assert.Equal(new List<ScriptableObject> { a, b }, list);
    }

    [Fact]
    public void Box2DGeometryContainsNearestDistanceAndIntersect()
    {
        // The box is centred at (2,2) with size (4,2), so it covers x 0..4 and y 1..3. z is
        // ignored, and a point on the edge at x = 4 is not contained. The two-argument forms move
        // the box by the first vector: here x becomes 10..14.
        var box = new Box2D(new Vector2(2, 2), new Vector2(4, 2));
        Assert.True(box.Contains(new Vector3(1, 2, 9)));
        Assert.False(box.Contains(new Vector3(4, 2, 0)));
        Assert.True(box.Contains(new Vector2(10, 0), new Vector2(11, 2)));
        Assert.False(box.Contains(new Vector2(10, 0), new Vector2(1, 2)));

        // (6,0) clamps to (4,1). For (7,7) the nearest point is (4,3), so the distance is 5. With
        // the box moved to x 10..14, (16,2) is 2 away.
        Assert.Equal(new Vector2(4, 1), box.NearestPoint(new Vector3(6, 0, 0)));
        Assert.Equal(new Vector3(14, 1, 0), box.NearestPoint(new Vector2(10, 0), new Vector2(20, -5)));
        Assert.Equal(5f, box.ShortestDistance(new Vector2(7, 7)), 4);
        Assert.Equal(0f, box.ShortestDistance(new Vector2(1, 2)));
        Assert.Equal(2f, box.ShortestDistance(new Vector2(10, 0), new Vector2(16, 2)), 4);

        var unit = new Box2D(Vector2.zero, new Vector2(2, 2));
        // The unit box covers -1..1 on each axis. A box centred at x = 2 covers 1..3, only touches
        // the unit box, and does not count as an intersection.
        Assert.True(unit.Intersect(new Box2D(new Vector2(1.5f, 0), new Vector2(2, 2)), out var hit));
        Assert.Equal(new Vector2(0.5f, 0), hit);
        Assert.False(unit.Intersect(new Box2D(new Vector2(2, 0), new Vector2(2, 2))));

        // The target covers 9.5..11.5 in x and y. The unit box moved to (10,10) overlaps it, while
        // at the origin it does not.
        var target = new Box(new Vector3(10.5f, 10.5f, 0), new Vector3(2, 2, 2));
        Assert.True(unit.Intersect(new Vector2(10, 10), target, out hit));
        Assert.Equal(new Vector2(10, 10), hit);
        Assert.False(unit.Intersect(Vector3.zero, target));
    }

    [Fact]
    public void Box2DPhysicsQueriesFindEngineColliders()
    {
        EngineHost.Reset();
        // The colliders keep the default unit size: near covers x 4.5..5.5 and y -0.5..0.5, and
        // high sits at y 2.5..3.5 on layer 8.
        var near = new GameObject("Near").AddComponent<BoxCollider2D>();
        near.transform.position = new Vector3(5, 0, 0);
        var high = new GameObject("High").AddComponent<BoxCollider2D>();
        high.transform.position = new Vector3(5, 3, 0);
        high.gameObject.layer = 8;

        var box = new Box2D(Vector2.zero, new Vector2(2, 2));
        Assert.False(box.OverlapBox());
        Assert.True(box.OverlapBox(new Vector2(5, 0)));
        Assert.Equal(new Collider2D[] { near }, box.OverlapBoxAll(new Vector2(5, 0)));
        var tall = new Box2D(Vector2.zero, new Vector2(2, 6));
        // The tall box at (5,1) covers y -2..4 and so reaches both colliders. The last argument is
        // a layer mask: 1 picks the default layer and 1 << 8 picks layer 8.
        Assert.Equal(2, tall.OverlapBoxAll(new Vector2(5, 1)).Length);
        Assert.Equal(new Collider2D[] { near }, tall.OverlapBoxAll(new Vector2(5, 1), 0, 1));
        Assert.Equal(new Collider2D[] { high }, tall.OverlapBoxAll(new Vector2(5, 1), 0, 1 << 8));

        // A unit box moving right from the origin meets near's left face at 4.5 after travelling
        // 4. Casting left finds nothing, and the RaycastHit2D converts to false.
        RaycastHit2D cast = box.Cast(Vector2.zero, Vector2.one, 0, Vector2.right, 10);
        Assert.Same(near, cast.collider);
        Assert.Equal(4f, cast.distance, 4);
        Assert.False(box.Cast(Vector2.zero, Vector2.one, 0, Vector2.left, 10));
        Assert.Same(high, box.Cast(new Vector2(0, 3), Vector2.one, 0, Vector2.right, 10, 1 << 8).collider);
    }

    [Fact]
    public void EnumDirectionGivesAxesInWorldAndLocalSpace()
    {
        Assert.Equal(Vector3.right, EnumDirection.x.GetDirection());
        Assert.Equal(Vector3.up, EnumDirection.y.GetDirection());
        Assert.Equal(Vector3.forward, EnumDirection.z.GetDirection());
        Assert.Equal(Vector3.left, EnumDirection.negX.GetDirection());
        Assert.Equal(Vector3.down, EnumDirection.negY.GetDirection());
        Assert.Equal(new Vector3(0, 0, -1), EnumDirection.negZ.GetDirection());

        EngineHost.Reset();
        var t = new GameObject("Turned").transform;
        // A 90° turn about y maps local x to world -z. The results stay unit length despite the
        // scale of 3, with or without the false flag. y is unaffected by this turn.
        t.rotation = Quaternion.Euler(0, 90, 0);
        t.localScale = new Vector3(3, 3, 3);
        Near(new Vector3(0, 0, -1), EnumDirection.x.GetLocalDirection(t));
        Near(new Vector3(0, 0, -1), EnumDirection.x.GetLocalDirection(t, false));
        Near(Vector3.right, EnumDirection.z.GetLocalDirection(Quaternion.Euler(0, 90, 0)));
        Near(Vector3.up, t.LocalEnumDirection(EnumDirection.y));
    }

    [Fact]
    public void DirectoryPathsConvertBetweenRelativeAndAbsolute()
    {
        // Going from C:/Game/Sub to C:/Game/Other/x needs one step up. The same folder, even with
        // a trailing slash, gives "". More ".." steps than the path has folders give "".
        Assert.Equal("../Other/x", DirectoryCustomUtilities.AbsolutePathToRelative("C:/Game/Other/x", "C:/Game/Sub"));
        Assert.Equal("", DirectoryCustomUtilities.AbsolutePathToRelative("C:/Game", "C:/Game/"));
        Assert.Equal("C:/Game/Other/x", DirectoryCustomUtilities.RelativePathToAbsolute("../Other/x", "C:/Game/Sub"));
        Assert.Equal("/home/x/Other", DirectoryCustomUtilities.RelativePathToAbsolute("../Other", "/home/x/Game"));
        Assert.Equal("", DirectoryCustomUtilities.RelativePathToAbsolute("../../..", "a/b"));

        // The one-argument overloads resolve against the folder above dataPath, here "/proj".
        // finally restores dataPath so later tests see the real value.
        string dataPath = Application.dataPath;
        try
        {
            Application.dataPath = "/proj/Assets";
            Assert.Equal("Saves/a.json", DirectoryCustomUtilities.AbsolutePathToRelative("/proj/Saves/a.json"));
            Assert.Equal("/proj/Saves/a.json", DirectoryCustomUtilities.RelativePathToAbsolute("Saves/a.json"));
        }
        finally
        {
            Application.dataPath = dataPath;
        }
    }

    [Fact]
    public void CustomGizmosDrawInGizmoPassWithoutError()
    {
        EngineHost.Reset();
        var drawer = new GameObject("Drawer").AddComponent<GizmoDrawer>();
        // The colour is set before the pass and checked after it, so every drawing routine must
        // leave Gizmos.color as it found it.
        Gizmos.color = new Color(1, 0, 0, 0.9f);
        EngineHost.DrawGizmos();
        Assert.True(drawer.done);
        Assert.Empty(EngineHost.Errors);
        Assert.Equal(new Color(1, 0, 0, 0.9f), Gizmos.color);
    }
}
