/*
 * Static helpers for Unity scene objects: they find objects by name, either by searching the
 * hierarchy or through a name cache, create and destroy objects, and assign materials, shaders,
 * fonts, layers and collision rules. Several static dictionaries (objects by name, materials by
 * texture, fonts and font materials by font name, plane meshes by segment count, shaders by
 * resource name) live for the whole run, and no method here removes entries, so all callers share
 * the same cached objects. FindChild and GetComponents feed other helpers here, such as
 * SetChildImage, ReplaceShader and GetRenderer. On null or empty input, methods return early with
 * null, an empty result or no action rather than throwing.
 */
using Domain;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;
using Rendering = UnityEngine.Rendering;
using System.Reflection;
using Vector3 = UnityEngine.Vector3;

//This file holds a very disparate collection of helpful game object functions.
public static class GameObjectUtils
{
    //Most common case is how it should be: up for the player/world is along the y axis
    private static Vector3 _upAxis = new Vector3(0, 1, 0);
    /// <summary>
    /// Reads the local Euler Y angle in degrees, relative to the parent rather than the world; a
    /// null object yields 0.
    /// </summary>
    public static float GetUpAxisRotation(GameObject go)
    {
        if (go == null) return 0;
        return go.transform.localEulerAngles.y;
    }
    /// <summary>
    /// Returns the shared up direction held in _upAxis, set to (0, 1, 0) at initialization.
    /// </summary>
    public static Vector3 UpAxis
    {
        get
        {
            return _upAxis;
        }
    }

    /// <summary>
    /// Finds the target with FindChild, so go itself matches if its name equals childName; a
    /// missing child makes the call do nothing.
    /// </summary>
    public static void SetActive(GameObject go, string childName, bool value)
    {
        GameObject childObject = FindChild(go, childName);
        if (childObject == null)
        {
            return;
        }
        childObject.SetActive(value);
    }

    /// <summary>
    /// Name-to-object cache shared by FindSingleton and CreateSingleton, and through FindSingleton
    /// by SetLayerRecursive.
    /// </summary>
    private static IDictionary<string, GameObject> _objCache = new Dictionary<string, GameObject>();
    /// <summary>
    /// GameObject.Find only returns active objects, so an inactive object is neither found nor
    /// cached here, while an object cached earlier is still returned after it is deactivated. A
    /// failed lookup is not cached, so each later call searches the scene again.
    /// </summary>
    public static GameObject FindSingleton(this string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        // A cache hit skips GameObject.Find unless the cached entry was destroyed, in which case
        // a live object of the same name is looked up.
        if (_objCache.ContainsKey(name) && _objCache[name] != null)
        {
            return _objCache[name];
        }
        GameObject singleton = GameObject.Find(name);
        if (singleton == null)
        {
            return null;
        }
        _objCache[name] = singleton;
        return singleton;
    }

    /// <summary>
    /// Returns the object found by FindSingleton or creates an empty one and caches it, so repeated
    /// calls with one name yield one object. An empty name instead creates a fresh "unnamed" object
    /// on every call, and that object is never cached.
    /// </summary>
    public static GameObject CreateSingleton(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return new GameObject("unnamed");
        }
        GameObject singleton = FindSingleton(name);
        if (singleton == null)
        {
            singleton = new GameObject();
            singleton.name = name;
            _objCache[name] = singleton;
        }
        return singleton;
    }


    /// <summary>
    /// Checks obj itself, then each direct child, and only then recurses depth-first into each
    /// child in order, returning the first match. Example: with children A and B, where A has a
    /// grandchild "X" and B is named "X", B wins because direct children are checked before any
    /// recursion. Names are compared exactly and case-sensitively.
    /// </summary>
    public static GameObject FindChild(this GameObject obj, string name)
    {
        //First, do BFS - small number of direct children
        if (obj == null || string.IsNullOrEmpty(name))
        {
            return null;
        }
        if (obj.name == name)
        {
            return obj;
        }

        //First first - shallow breadth
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            if (child.name == name)
            {
                return child;
            }
        }

        //Now recurse - could be really slow. May need to do a final BFS if it's a problem.
        for (int i = 0; i < obj.transform.childCount; i++)
        {
            // The recursive call rechecks this child's own name, already checked above, before
            // searching its children.
            GameObject child = FindChild(obj.transform.GetChild(i).gameObject, name);
            if (child != null)
            {
                return child;
            }
        }
        return null;
    }

    /// <summary>
    /// Only direct children are examined; grandchildren are not searched. A child whose name starts
    /// with the prefix (case-sensitive) has its SkinnedMeshRenderer disabled, while the GameObject
    /// stays active and other renderers are untouched. Example: prefix "Hair" matches "Hair_Long"
    /// and "Hair", but not "hair" or "Ha".
    /// </summary>
    public static void DisableChildrenbyStartName(GameObject obj, string name)
    {
        if (obj == null || string.IsNullOrEmpty(name))
        {
            return;
        }
        // When the object itself carries exactly the prefix name, none of its children are
        // touched.
        if (obj.name == name)
        {
            return;
        }

        for (int i = 0; i < obj.transform.childCount; i++)
        {
            GameObject child = obj.transform.GetChild(i).gameObject;
            // Skipping shorter names keeps Substring from throwing on a length past the end of the
            // name.
            if (child.name.Length < name.Length)
            {
                continue;
            }
            string prefix = child.name.Substring(0, name.Length);
            if (prefix == name)
            {
                //found it
                SkinnedMeshRenderer renderer = child.GetComponent<SkinnedMeshRenderer>();
                if (renderer != null)
                {
                    renderer.enabled = false;
                }
            }
        }
    }

    /// <summary>
    /// An empty childName targets go itself. The cached material from GetTextureMaterial is
    /// assigned, so every object given the same texture here draws with one Material instance.
    /// Shadows are turned off, and the target is activated even if it was hidden.
    /// </summary>
    public static void SetChildImage(GameState gs, GameObject go, string childName, Texture tex)
    {
        if (go == null || tex == null) return;

        GameObject childObject = null;
        if (string.IsNullOrEmpty(childName))
        {
            childObject = go;
        }
        else
        {
            childObject = FindChild(go, childName);
        }

        if (childObject == null || childObject.GetComponent<Renderer>() == null)
        {
            return;
        }

        childObject.GetComponent<Renderer>().shadowCastingMode = Rendering.ShadowCastingMode.Off;
        childObject.GetComponent<Renderer>().receiveShadows = false;
        // sharedMaterial is used so no per-renderer copy is made; changing this material later
        // changes every object given the same texture through this method.
        childObject.GetComponent<Renderer>().sharedMaterial = GetTextureMaterial(gs, tex);
        childObject.SetActive(true);
    }

    /// <summary>
    /// One material per texture, kept for the whole run.
    /// </summary>
    private static IDictionary<Texture, Material> _matDict = new Dictionary<Texture, Material>();
    /// <summary>
    /// gs is only checked for null and plays no other part. The first call for a texture builds a
    /// white "Transparent/Diffuse" material, and later calls return that same instance.
    /// </summary>
    public static Material GetTextureMaterial(GameState gs, Texture tex)
    {
        if (gs == null || tex == null)
        {
            return null;
        }
        if (_matDict.ContainsKey(tex))
        {
            return _matDict[tex];
        }

        Material mat = new Material(Shader.Find("Transparent/Diffuse"));
        mat.color = new Color(1, 1, 1, 1);
        mat.mainTexture = tex;
        _matDict[tex] = mat;
        return mat;
    }

    /// <summary>
    /// Logs the indented hierarchy text from ShowChild as a single Debug.Log entry.
    /// </summary>
    public static void ShowAllChildren(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        string details = ShowChild(go, 0);
        if (details != null)
        {
            Debug.Log(details);
        }
    }

    /// <summary>
    /// Collects components of type T from go and then from GetComponentsInChildren on go; a null go
    /// gives an empty list, never null.
    /// </summary>
    public static IList<T> GetComponents<T>(GameObject go) where T : Component
    {
        IList<T> matches = new List<T>();
        if (go == null)
        {
            return matches;
        }
        T[] comps = go.GetComponents<T>();
        if (comps != null && comps.Length > 0)
        {
            foreach (T comp in comps)
            {
                matches.Add(comp);
            }
        }
        comps = go.GetComponentsInChildren<T>();
        if (comps != null && comps.Length > 0)
        {
            foreach (T comp in comps)
            {
                matches.Add(comp);
            }
        }
        return matches;
    }

    /// <summary>
    /// Builds an indented text tree. Each object line is "depth: name", indented three spaces per
    /// level, followed by the full text of all its descendants, and only then by its own
    /// MonoBehaviours listed at depth + 1 with two spaces per level. Example: a root "Player" with
    /// child "Gun" and a script Mover on the root gives "0: Player", "   1: Gun", then "  1 Comp:
    /// Player Mover". A null object gives an empty string.
    /// </summary>
    public static string ShowChild(GameObject go, int depth)
    {
        if (go == null)
        {
            return string.Empty;
        }
        StringBuilder b = new StringBuilder();
        for (int i = 0; i < depth; i++)
        {
            b.Append("   ");
        }
        b.Append(depth + ": " + go.name + "\n");

        foreach (Transform childTransform in go.transform)
        {
            b.Append(ShowChild(childTransform.gameObject, depth + 1));
        }

        MonoBehaviour[] mbs = go.GetComponents<MonoBehaviour>();
        // depth is raised after the children were printed, so the change affects only the
        // component lines.
        depth = depth + 1;
        foreach (MonoBehaviour mb in mbs)
        {
            for (int i = 0; i < depth; i++)
            {
                b.Append("  ");
            }
            // mb.name is the owning GameObject's name, so each line shows the object name followed
            // by the script's type name.
            b.Append(depth + " Comp: " + mb.name + " " + mb.GetType().Name + "\n");
        }
        return b.ToString();
    }

    /// <summary>
    /// Gathers T from go's subtree and then go's own T, and returns the first whose GameObject name
    /// contains name case-insensitively; an empty name returns the first in the list. Example: name
    /// "score" matches a TextMesh on an object named "PlayerScoreText". Returns default (null) when
    /// go is null or nothing matches.
    /// </summary>
    public static T GetComponentNamed<T>(this GameObject go, string name = "") where T : Component
    {
        if (go == null)
        {
            return default(T);
        }

        if (string.IsNullOrEmpty(name))
        {
            name = string.Empty;
        }

        IList<T> comps = new List<T>();
        T comp = go.GetComponent<T>();
        T[] childComps = go.GetComponentsInChildren<T>();
        if (childComps != null)
        {
            foreach (T childComp in childComps)
            {
                comps.Add(childComp);
            }
        }

        // go's own component is appended after the subtree results, so it comes last in the search
        // order.
        if (comp != null)
        {
            comps.Add(comp);
        }

        //return the first matching component - if no name, return the top-level component
        name = name.ToLower();
        foreach (T c in comps)
        {
            if (c.name == null) continue; //Local files seem to have a null component sometimes...

            //Find the default/any component if the name is null or the name is a substring of the type name
            if (string.IsNullOrEmpty(name) ||
                    c.name.ToLower().IndexOf(name) >= 0)
            {
                return c;
            }
        }
        return default(T);
    }

    /// <summary>
    /// Checks go first and then each ancestor upward, returning the nearest T; the result is null
    /// when none exists up to the root or go is null.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        Component comp = go.GetComponent<T>();

        if (comp == null)
        {
            Transform t = go.transform.parent;
            while (t != null && comp == null)
            {
                comp = t.gameObject.GetComponent<T>();
                t = t.parent;
            }
        }
        return (T)comp;
    }

    /// <summary>
    /// Detaches and destroys every descendant, deepest first. Children are copied into a list
    /// because reparenting inside a foreach over the transform would change the collection being
    /// enumerated.
    /// </summary>
    public static void DestroyAllChildren(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        //Can't modify a list while iterating over it, so copy the children to a separate list
        List<GameObject> children = new List<GameObject>();
        foreach (Transform t in go.transform)
        {
            if (t.gameObject != null)
            {
                children.Add(t.gameObject);
            }
        }

        for (int i = 0; i < children.Count; i++)
        {
            GameObject child = children[i];
            // Detaching first means go reports zero children right away, even though
            // Object.Destroy only removes the child later in the frame.
            child.transform.parent = null;
            // Clears the child's own subtree before the child itself is queued for destruction.
            DestroyAllChildren(child);
            GameObject.Destroy(child);
        }
    }

    /// <summary>
    /// Queues each direct child for destruction without detaching it, so until the end of the frame
    /// the children still appear under go; Unity destroys their descendants along with them.
    /// </summary>
    public static void DestroyOnlyChildren(GameObject go)
    {
        if (go == null)
        {
            return;
        }

        //Can't modify a list while iterating over it, so copy the children to a separate list
        List<GameObject> children = new List<GameObject>();
        foreach (Transform t in go.transform)
        {
            if (t.gameObject != null)
            {
                children.Add(t.gameObject);
            }
        }

        for (int i = 0; i < children.Count; i++)
        {
            GameObject child = children[i];
            GameObject.Destroy(child);
        }
    }

    //Return Parent/root object, or this object if not parented
    public static GameObject GetRoot(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        // Climbs parent links until an object without a parent is reached; an unparented object is
        // its own root.
        GameObject parent = go;
        while (parent != null)
        {
            if (parent.transform != null &&
                    parent.transform.parent != null &&
                    parent.transform.parent.gameObject != null)
            {
                parent = parent.transform.parent.gameObject;
            }
            else
            {
                break;
            }
        }
        return parent;
    }

    /// <summary>
    /// Sets the text of the first TextMesh whose object name contains name, as chosen by
    /// GetComponentNamed; an empty name picks the first TextMesh found. gs is only tested for null.
    /// </summary>
    public static void SetMeshText(GameState gs, GameObject go, string name, string txt)
    {
        if (gs == null || go == null)
        {
            return;
        }

        TextMesh cmp = GetComponentNamed<TextMesh>(go, name);
        if (cmp != null)
        {
            cmp.text = txt;
        }
    }

    /// <summary>
    /// Fonts and their materials are cached by font name; a font that failed to load is not cached,
    /// so it is retried on the next call.
    /// </summary>
    private static IDictionary<string, Font> _fontCache = new Dictionary<string, Font>();
    private static IDictionary<string, Material> _fontMatCache = new Dictionary<string, Material>();
    /// <summary>
    /// Creates a child object under parent, on the parent's layer, holding a centered white
    /// TextMesh. The glyph size is fixed at 48, and fontSize only sets the local scale: fontSize 12
    /// gives localScale (12, 12, 1). An empty fontName falls back to "Arial", loaded from Resources
    /// like any other name. Returns null when parent is null or the font cannot be loaded.
    /// </summary>
    public static GameObject CreateTextMesh(GameState gs, GameObject parent, string name, float fontSize = 12, string fontName = "DefaultTextMeshFont")
    {
        if (parent == null)
        {
            return null;
        }
        GameObject text = new GameObject(name);
        text.layer = parent.layer;
        TextMesh mesh = text.AddComponent<TextMesh>();

        //UGLY HACK to set font - have not figured out a way to specify a font AND a color
        if (string.IsNullOrEmpty(fontName))
        {
            fontName = "Arial"; //Use a dynamic font if nothing is set...we can color this one
        }


        MeshRenderer ren = text.GetComponent<MeshRenderer>();
        Font theFont = null;
        if (_fontCache == null)
        {
            _fontCache = new Dictionary<string, Font>();
        }
        if (_fontCache.ContainsKey(fontName))
        {
            theFont = _fontCache[fontName];
        }
        else
        {
            //Load the font from resources
            theFont = Resources.Load(fontName) as Font;
            if (theFont != null)
            {
                _fontCache[fontName] = theFont;
            }
        }
        if (theFont == null)
        {
            return null;
        }

        if (_fontMatCache == null)
        {
            _fontMatCache = new Dictionary<string, Material>();
        }
        Material mat = null;
        if (_fontMatCache.ContainsKey(fontName))
        {
            mat = _fontMatCache[fontName];
        }
        else
        {
            // The font's own material is cached and shared by the renderers of all text meshes
            // using that font name.
            mat = theFont.material;
            _fontMatCache[fontName] = mat;
        }
        if (ren != null)
        {
            ren.sharedMaterial = mat;
        }
        mesh.font = theFont;
        float scale = fontSize;

        mesh.fontSize = 48; //Static Font

        mesh.color = new Color(1, 1, 1, 1);
        // Shifts the drawn text by -1 along Z from the object's position.
        mesh.offsetZ = -1;
        mesh.characterSize = 1;
        mesh.anchor = TextAnchor.MiddleCenter;
        mesh.alignment = TextAlignment.Center;
        text.transform.parent = parent.transform;
        // The transform scale sets the visible text size, while the mesh keeps fontSize 48 and
        // characterSize 1.
        text.transform.localScale = new Vector3(scale, scale, 1);
        text.transform.localPosition = new Vector3(0, 0, 0f);
        return text;
    }
    /// <summary>
    /// Builds a 1 by 1 unit plane lying in XZ at y = 0, centered on the origin and split into
    /// widSegments by hgtSegments quads; values below 1 are raised to 1. Meshes are cached under a
    /// key such as "2x3", so all planes with the same segment counts share one Mesh. The new object
    /// gets a MeshFilter and a MeshRenderer that neither casts nor receives shadows.
    /// </summary>
    public static GameObject CreatePlane(int widSegments = 1, int hgtSegments = 1)
    {
        if (widSegments < 1)
        {
            widSegments = 1;
        }
        if (hgtSegments < 1)
        {
            hgtSegments = 1;
        }

        float width = 1.0f;
        float height = 1.0f;

        GameObject plane = new GameObject();
        plane.name = "Plane";
        MeshFilter filter = plane.AddComponent<MeshFilter>();
        MeshRenderer ren = plane.AddComponent<MeshRenderer>();

        Mesh sharedMesh = null;

        string meshKey = widSegments + "x" + hgtSegments;
        if (planeMeshes == null)
        {
            planeMeshes = new Dictionary<string, Mesh>();
        }
        if (planeMeshes.ContainsKey(meshKey))
        {
            //We have a mesh of matching segments
            sharedMesh = planeMeshes[meshKey];
        }

        if (sharedMesh == null)
        {
            //New mesh required - compute it
            Mesh mesh = new Mesh();
            mesh.name = meshKey;

            // The vertex grid has wSegs by hSegs points, one row and one column more than the
            // triangles use. Example for 1x1: 3 by 3 = 9 vertices at x and z of -0.5, 0.5 and 1.5,
            // with UVs 0, 1 and 2, while the triangles reference only the 2 by 2 block between
            // -0.5 and 0.5.
            int wSegs = widSegments + 2; //Add two so we get outside edges
            int hSegs = hgtSegments + 2; //Add two so we get outside edges
            // Six indices per quad: two triangles of three vertices each.
            int tCount = widSegments * hgtSegments * 6;
            int vertCount = wSegs * hSegs;
            Vector3[] verts = new Vector3[vertCount];
            Vector2[] uvs = new Vector2[vertCount];
            int[] tris = new int[tCount];

            {
                //Initial min vert is -1/2 of height and width...	
                int vert = 0;
                float wUV = 1.0f / widSegments;
                float hUV = 1.0f / hgtSegments;
                float widInc = width / (widSegments);
                float hInc = height / (hgtSegments);
                float xoff = 0;
                float yoff = 0;
                // Vertices are laid out row by row, so vertex (w, h) has index h * wSegs + w; the
                // triangle indices below rely on this stride.
                for (float h = 0; h < hSegs; h++)
                {
                    for (float w = 0; w < wSegs; w++)
                    {
                        verts[vert] = new Vector3((w) * widInc - width / 2 + xoff,
                                                    0,
                                                    (h) * hInc - height / 2 + yoff);
                        // UVs run from 0 to 1 across the used quads, one step per segment:
                        // 1/widSegments across and 1/hgtSegments along the other axis.
                        uvs[vert++] = new Vector2(w * wUV, (h) * hUV);
                    }
                }
                vert = 0;
                for (int h = 0; h < hgtSegments; h++)
                {
                    for (int w = 0; w < widSegments; w++)
                    {
                        // Each quad (w, h) splits into triangles (h,w)-(h+1,w)-(h,w+1) and
                        // (h+1,w)-(h+1,w+1)-(h,w+1). Example for 1x1 with wSegs 3: indices 0, 3, 1
                        // and 3, 4, 1.
                        tris[vert] = h * wSegs + w;
                        tris[vert + 1] = (h + 1) * wSegs + w;
                        tris[vert + 2] = h * wSegs + w + 1;

                        tris[vert + 3] = (h + 1) * wSegs + w;
                        tris[vert + 4] = (h + 1) * wSegs + w + 1;
                        tris[vert + 5] = h * wSegs + w + 1;

                        vert += 6;
                    }
                }
                mesh.vertices = verts;
                mesh.uv = uvs;
                mesh.triangles = tris;
                mesh.RecalculateNormals();
                // The key is absent here, since a cached mesh would have skipped this block, so
                // Add cannot throw.
                planeMeshes.Add(meshKey, mesh);
                sharedMesh = mesh;
            }
        }

        filter.sharedMesh = sharedMesh;
        ren.shadowCastingMode = Rendering.ShadowCastingMode.Off;
        ren.receiveShadows = false;

        sharedMesh.RecalculateBounds();

        //bounds modification doesn't affect material scaling (e.g. tiling planes)
        Bounds bounds = sharedMesh.bounds;
        // The shared mesh's bounds are set to the used plane area, leaving out the extra row and
        // column. The cached mesh is reused, so every plane sharing it gets these bounds again,
        // after RecalculateBounds first resets them. Only culling bounds change; vertices and UVs
        // are untouched.
        bounds.center = Vector3.zero;
        // For the unit plane this gives bounds from -0.5 to 0.5 in X and Z with zero height.
        bounds.extents = new Vector3(width / 2, 0, height / 2);
        sharedMesh.bounds = bounds;
        return plane;
    }
    /// <summary>
    /// Mesh cache keyed by segment counts such as "1x1", shared by every plane CreatePlane builds.
    /// </summary>
    private static IDictionary<string, Mesh> planeMeshes = new Dictionary<string, Mesh>();

    //Xsize and ysize are in pixels
    public static GameObject CreateScreenImage(GameState gs, GameObject parent, int layer, float xsize, float ysize, float depth, string cameraName)
    {
        if (gs == null)
        {
            return new GameObject();
        }
        // Creates a 1x1 plane, puts it at the parent's origin, and turns it 270 degrees about its
        // local X axis, which stands the XZ plane up into the XY plane. It is named "Image", moved
        // to the given layer, and sized through ObjScreenUtils.SetApparentSize. When gs is null,
        // an empty GameObject is returned instead.
        GameObject obj = CreatePlane();
        if (parent != null)
        {
            obj.transform.parent = parent.transform;
        }
        obj.transform.localPosition = Vector3.zero;
        obj.transform.Rotate(270, 0, 0);
        obj.name = "Image";
        // Any material already on the renderer is destroyed at once and cleared, leaving the image
        // without a material until a caller assigns one.
        if (obj.GetComponent<Renderer>() != null && obj.GetComponent<Renderer>().sharedMaterial != null)
        {
            GameObject.DestroyImmediate(obj.GetComponent<Renderer>().sharedMaterial);
            obj.GetComponent<Renderer>().sharedMaterial = null;
        }
        obj.layer = layer;
        ObjScreenUtils.SetApparentSize(gs, obj, xsize, ysize, cameraName);
        return obj;
    }

    //Screenx and screeny are generally pixels (could be +/-)
    public static void MoveObjectToScreenPos(GameObject parent, float screenx, float screeny, float depth, string cameraName)
    {
        // ScreenToWorldPoint takes the distance in front of the camera as z, here depth minus the
        // camera's z. Example: a camera at z = -10 and depth 0 give a distance of 10 units. The
        // result's x and y are kept and z is set to depth. Nothing happens if the camera cannot be
        // found or parent is null.
        Camera camObj = ObjScreenUtils.GetCamera(cameraName);
        if (camObj != null)
        {
            Camera c = camObj.GetComponent<Camera>();
            if (c != null)
            {
                Vector3 v = c.ScreenToWorldPoint(new Vector3(screenx, screeny, -1.0f * (camObj.transform.position.z - depth)));
                if (parent != null)
                {
                    parent.transform.position = new Vector3(v.x, v.y, depth);
                }
            }
        }
    }

    /// <summary>
    /// Detaches go to the scene root, sets the named layer on it and all descendants, then parents
    /// it under the singleton "&lt;layerName&gt;Cont" if one exists; without that container, go
    /// stays at the root. Example: "UI" looks for "UICont" and applies layer "UILayer".
    /// </summary>
    public static void SetLayerRecursive(this GameObject go, string layerName)
    {
        if (go == null)
        {
            return;
        }
        // The container is looked up before go is detached, and FindSingleton only locates active
        // objects.
        GameObject container = FindSingleton(layerName + "Cont");

        go.transform.parent = null;
        InnerSetLayerRecursive(go, layerName);
        if (container != null)
        {
            go.transform.parent = container.transform;
        }

        return;
    }

    //Set layer from int value - Deprecated - try to use string form
    public static void SetLayerRecursive(this GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }

        // Unlike the string overload, this keeps go's current parent and applies the numeric layer
        // directly.
        InnerSetLayerRecursive(go, layer);
        return;
    }

    //Inner = helper function for correct object parenting - calls at the correct level
    private static void InnerSetLayerRecursive(GameObject go, int layer)
    {
        if (go == null)
        {
            return;
        }
        // Sets the layer on go and then recurses through every descendant.
        go.layer = layer;
        foreach (Transform t in go.transform)
        {
            InnerSetLayerRecursive(t.gameObject, layer);
        }
    }

    //Inner = helper function for correct object parenting - calls at the correct level
    private static void InnerSetLayerRecursive(GameObject go, string layerName)
    {
        if (go == null)
        {
            return;
        }
        // Every layer name except "Water" gets "Layer" appended before the lookup, so "UI"
        // resolves the layer "UILayer"; LayerMask.NameToLayer gives -1 for an unknown name.
        int layer = 0;

        if (layerName == "Water")
        {
            layer = LayerMask.NameToLayer(layerName);
        }
        else
        {
            layer = LayerMask.NameToLayer(layerName + "Layer");
        }

        go.layer = layer;
        foreach (Transform t in go.transform)
        {
            InnerSetLayerRecursive(t.gameObject, layerName);
        }
    }

    //Tell the physics system to ignore any collisions between these 2 game objects
    public static void IgnoreCollisions(GameObject go1, GameObject go2)
    {
        if (go1 == null || go2 == null)
        {
            return;
        }
        // Only colliders on the two objects themselves are paired, not those on their children.
        // Every pair from the two sets is told to ignore contact, so 2 and 3 colliders give 6
        // calls.
        Collider[] cols1 = go1.GetComponents<Collider>();
        Collider[] cols2 = go2.GetComponents<Collider>();
        if (cols1 == null || cols2 == null)
        {
            return;
        }
        foreach (Collider c1 in cols1)
        {
            foreach (Collider c2 in cols2)
            {
                Physics.IgnoreCollision(c1, c2);
            }
        }
    }

    //Removed the (old) component of type OLD on the passed in game object
    //Added a (new) component of type NEW on the passed in game object.
    public static void ReplaceComponent<OLD, NEW>(GameObject go) where OLD : MonoBehaviour where NEW : MonoBehaviour
    {
        if (go == null)
        {
            return;
        }
        // GetComponent returns a single OLD, so only that one is removed. Object.Destroy takes
        // effect later in the frame, so old and new coexist briefly, and NEW is added even when go
        // had no OLD.
        OLD oldComponent = go.GetComponent<OLD>();
        if (oldComponent != null)
        {
            Object.Destroy(oldComponent);
        }
        go.AddComponent<NEW>();
    }

    //Load a Material from the Resources using the specified path/filename
    //and put its shader on all shared materials of the object's mesh renderer.
    private static IDictionary<string, Shader> _replacementShaders;
    /// <summary>
    /// Caches one shader per resource name: the shader of the Material loaded from Resources, or
    /// "Standard (Specular setup)" when that load fails, and the fallback stays cached for that
    /// name. The shader is then set on each shared material of go's own MeshRenderer, which changes
    /// those materials for every renderer that shares them.
    /// </summary>
    public static void ReplaceShaderFromResource(GameObject go, string objectName)
    {
        if (go == null || string.IsNullOrEmpty(objectName))
        {
            return;

        }
        if (_replacementShaders == null)
        {
            _replacementShaders = new Dictionary<string, Shader>();
        }
        if (!_replacementShaders.ContainsKey(objectName))
        {
            Material mat = Resources.Load(objectName) as Material;
            if (mat != null && mat.shader != null)
            {
                _replacementShaders[objectName] = mat.shader;
            }
            else
            {
                _replacementShaders[objectName] = Shader.Find("Standard (Specular setup)");
            }
        }

        if (_replacementShaders.ContainsKey(objectName))
        {
            Shader replacement = _replacementShaders[objectName];
            MeshRenderer ren = go.GetComponent<MeshRenderer>();
            if (ren != null)
            {
                Material[] mats = ren.sharedMaterials;
                foreach (Material mat in mats)
                {
                    mat.shader = replacement;
                }
                ren.sharedMaterials = mats;
            }
        }
    }

    //Matches the first renderer with a material on the named child object and
    //replaces its materials with copies that use the named shader.
    public static void ReplaceShader(GameObject go, string submesh, string shaderName, int newRenderQueue = 0, int renderingMode = -1)
    {
        if (go == null || string.IsNullOrEmpty(submesh) || string.IsNullOrEmpty(shaderName))
        {
            return;
        }

        // Finds the child by exact name, takes the first renderer with a material in its subtree
        // via GetRenderer, and swaps in new Material copies using the named shader; nothing
        // changes if any step finds nothing.
        GameObject mesh = FindChild(go, submesh);
        if (mesh == null)
        {
            return;
        }

        Renderer ren = GetRenderer(mesh);
        if (ren == null)
        {
            return;
        }

        //Replace with shader found with named....
        Shader shader = Shader.Find(shaderName);
        if (shader == null)
        {
            return;
        }

        // Reading Renderer.materials already yields per-renderer instances, and each one is copied
        // again before its shader changes.
        Material[] mats = ren.materials; //This makes a copy so we need to reload
        Material[] newMats = new Material[mats.Length];
        for (int i = 0; i < mats.Length; i++)
        {
            newMats[i] = new Material(mats[i]);
            newMats[i].shader = shader;
            if (newRenderQueue > 0)
            {
                // Each material gets its own queue, counting up from newRenderQueue: 3000 with
                // three materials gives 3000, 3001 and 3002. A value of 0 or less leaves the
                // copied queues as they were.
                newMats[i].renderQueue = newRenderQueue + i;
            }
            if (renderingMode >= 0)
            {
                // A negative renderingMode leaves "_Mode" unchanged; any other value is written as
                // the float "_Mode" property.
                newMats[i].SetFloat("_Mode", renderingMode);
            }
        }
        ren.materials = newMats;
    }

    /// <summary>
    /// Searches go and its descendants for MeshRenderers first and SkinnedMeshRenderers second,
    /// returning the first with a shared material, so any MeshRenderer with a material wins over
    /// all skinned ones. Returns null when none has a material.
    /// </summary>
    public static Renderer GetRenderer(GameObject go)
    {
        IList<MeshRenderer> mrens = GetComponents<MeshRenderer>(go);
        if (mrens != null)
        {
            foreach (MeshRenderer mren in mrens)
            {
                if (mren.sharedMaterial != null) return mren;
            }
        }
        IList<SkinnedMeshRenderer> srens = GetComponents<SkinnedMeshRenderer>(go);
        if (srens != null)
        {
            foreach (SkinnedMeshRenderer sren in srens)
            {
                if (sren.sharedMaterial != null) return sren;
            }
        }
        return null;
    }

    /// <summary>
    /// Resolves the type name through the lookups below in turn and adds the component found.
    /// Example: "BoxCollider" falls through to UnityEngine.BoxCollider. An unresolved name returns
    /// null, and exceptions from the lookup or AddComponent are logged and also give null.
    /// </summary>
    public static Component AddComponent(GameObject go, string nm)
    {
        if (go == null || string.IsNullOrEmpty(nm))
        {
            return null;
        }

        try
        {
            // The type must be defined in this assembly; a name without its namespace finds the
            // class of that name, such as the handlers declared in namespace UnityEngine.
            Type viewType = Assembly.GetExecutingAssembly().GetType(nm);
            if (viewType == null)
            {
                viewType = Array.Find(Assembly.GetExecutingAssembly().GetTypes(), t => t.Name == nm);
            }
            // The engine's own components (a "BoxCollider" named with a handler) by their name too.
            if (viewType == null)
            {
                viewType = typeof(Component).Assembly.GetType("UnityEngine." + nm);
            }
            if (viewType == null)
            {
                return null;
            }
            return go.AddComponent(viewType);
        }
        catch (Exception e)
        {
            Debug.Log("Failed to add component " + nm + " to " + go.name + " " + e.Message);
        }
        return null;
    }

    /// <summary>
    /// Parents child and resets its local position, rotation and scale, so it sits at the parent's
    /// origin with the parent's orientation and scale.
    /// </summary>
    public static void AddToParent(GameObject child, GameObject parent)
    {
        if (child == null || parent == null)
        {
            return;
        }
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localEulerAngles = Vector3.zero;
        child.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Queues obj for destruction through Object.Destroy, which takes effect later in the frame.
    /// </summary>
    public static void FullDestroy(UnityEngine.Object obj)
    {
        GameObject.Destroy(obj);
    }

    /// <summary>
    /// Sets the sprite name and tint of the first UISprite on the named child or its descendants;
    /// nothing happens when the child or the sprite is missing.
    /// </summary>
    public static void SetChildSprite(GameObject obj, string childName, string spriteName, Color color)
    {
        GameObject child = GameObjectUtils.FindChild(obj, childName);
        if (child == null)
        {
            return;
        }

        UISprite cmp = child.GetComponentInChildren<UISprite>();
        if (cmp == null)
        {
            return;
        }
        cmp.spriteName = spriteName;
        cmp.color = color;
    }

    /// <summary>
    /// Assigns the texture to the first UITexture on the named child or its descendants; a missing
    /// child or component makes this a no-op.
    /// </summary>
    public static void SetChildTexture(GameObject obj, string childName, Texture2D texture)
    {
        GameObject child = GameObjectUtils.FindChild(obj, childName);
        if (child == null)
        {
            return;
        }
        UITexture cmp = child.GetComponentInChildren<UITexture>();
        if (cmp == null)
        {
            return;
        }
        cmp.mainTexture = texture;
    }

    /// <summary>
    /// Switches a Standard-shader material to premultiplied transparent mode: "_Mode" 3,
    /// One/OneMinusSrcAlpha blending, depth writes off, only the premultiply keyword enabled, and
    /// render queue 3000, the transparent queue.
    /// </summary>
    public static void SetTransparentRenderMode(Material mat)
    {
        if (mat == null)
        {
            return;
        }
        mat.SetFloat("_Mode", 3);
        mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
        mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
        mat.SetInt("_ZWrite", 0);
        mat.DisableKeyword("_ALPHATEST_ON");
        mat.DisableKeyword("_ALPHABLEND_ON");
        mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
        mat.renderQueue = 3000;
    }
}
