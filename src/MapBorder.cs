/*
 * Links a border mesh in the scene to the two map regions on either side of it, classifies the
 * border from the regions' owners, and fades the mesh to the material for that class. Start
 * registers the border with each region and then computes its type. Setting type raises a flag
 * that the next Update turns into a blend coroutine. The mesh is found by a path built from the
 * object's name and then cached. The material table is one static array shared by every border,
 * filled from the map manager by the first border to start.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

[AddComponentMenu("Strategic/Map Border")]
public class MapBorder : MonoBehaviour
{
    /// <summary>
    /// Cache for borderMesh; once it holds a renderer, the scene lookup is not repeated.
    /// </summary>
    private Renderer m_borderMesh;
    public Renderer borderMesh
    {
        get
        {
            if (m_borderMesh != null)
                return m_borderMesh;

            // The mesh is looked up by absolute path, borderMeshPrefix followed by this object's
            // name, so a border named b_3_7 looks for /landscape/Borders/b_3_7.
            GameObject meshObject = GameObject.Find(borderMeshPrefix + name);
            if (meshObject == null)
            {
                Debug.LogError("Could not find associated border mesh at " + borderMeshPrefix + name, this);
                return null;
            }

            m_borderMesh = meshObject.renderer;
            if (m_borderMesh == null)
                Debug.LogError("Game object at " + borderMeshPrefix + name + " does not have a renderer component!");

            return m_borderMesh;
        }
    }

    public MapRegion oneSide, otherSide;

    private BorderType m_type = BorderType.outer;
    /// <summary>
    /// Gets or sets the type for set. Setting this value will cause the border
    /// to play an animation.
    /// </summary>
    /// <value>The type for set.</value>
    public BorderType type {
        get {
            return m_type;
        }

        set {
            // Assigning the type it already has leaves the flag alone, so no new fade starts.
            if (m_type != value) {
                m_type = value;
                m_typeChanged = true;
            }
        }
    }

    private static Material[] s_TypeToMaterial;
    /// <summary>
    /// Starts true so the first Update fades the mesh into the material for the initial type even
    /// when the setter never runs.
    /// </summary>
    private bool m_typeChanged = true;

    public Bounds bounds {
        get { 
            return borderMesh.bounds;
        }
    }

    [ContextMenu("Relink Relations")]
    public void ResetRelations()
    {
       // A name such as b_3_7 matches with one = 3 and other = 7; a name that does not match
       // leaves both sides as they were.
       Regex regex = new Regex("^b_(?<one>\\d+)_(?<other>\\d+)$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture);
       Match match = regex.Match(name);
       if (match.Success)
       {
           // Find our one and other region
           Transform oneSide = transform.parent.parent.Find(string.Format("Regions/r_{0}", 
                                                                          match.Groups["one"].Value));
           // Regions are looked up under the border's grandparent, so b_3_7 links to its
           // Regions/r_3 and Regions/r_7 children.
           Transform otherSide = transform.parent.parent.Find(string.Format("Regions/r_{0}", 
                                                                          match.Groups["other"].Value));

           // A region that is missing leaves its side null, which CalculateBorderType marks wrong.
           this.oneSide = oneSide != null ? (MapRegion)oneSide.GetComponent(typeof(MapRegion)) : null;
            this.otherSide = otherSide != null ? (MapRegion)otherSide.GetComponent(typeof(MapRegion)) : null;
        }
    } 

    /// <summary>
    /// The result is wrong when a side is missing or both sides are the same region, contested when
    /// the owners differ, and friendly when they match; the next Update shows the change.
    /// </summary>
    public void CalculateBorderType()
    {
        if (borderMesh == null)
            Debug.LogError("BorderMesh must link to a valid game object containting a renderer");

        if (oneSide == null || otherSide == null)
        {
            Debug.LogError("Both sides of a border have to be defined", this);
            type = BorderType.wrong;
        }
        else if (oneSide == otherSide)
        {
            Debug.LogError("Both sides of a border can not be the same region", this);
            type = BorderType.wrong;
        }
        else
            type = (oneSide.owner != otherSide.owner) ? BorderType.contested : BorderType.friendly; 
    }

    private void InitRegions()
    {
        if (oneSide != null)
            oneSide.Add(this);

        // The second Add is skipped when both sides are the same region, so one border never
        // registers twice with a region.
        if (oneSide != otherSide && otherSide != null)
            otherSide.Add(this);
    }

    void Start()
    {
        // Only the first border to start copies the array; all later ones reuse it, indexed by
        // BorderType in Update.
        if (s_TypeToMaterial == null)
            s_TypeToMaterial = MapManager.instance.borderMaterials;

        // Registration does not depend on the type, so a border later marked wrong is still added
        // to whichever sides it has.
        InitRegions();
        CalculateBorderType();
    }

    /// <summary>
    /// Linear search over every MapBorder in the scene; each one reads borderMesh, which may run
    /// its path lookup and log an error for a border without a mesh.
    /// </summary>
    public static MapBorder Find(Renderer mesh)
    {
        foreach (MapBorder go in FindObjectsOfType(typeof(MapBorder)))
        {
            if (go.borderMesh == mesh)
                return go;
        }

        return null;
    }

    public static MapBorder Find(Component c)
    {
        if (c.renderer != null)
            return Find(c.renderer);

        return null;
    }

    private string borderMeshPrefix = "/landscape/Borders/";

    void Update()
    {
        if (borderMesh == null)
            return;

        if (m_typeChanged)
        {
            // The coroutine is started by name with the material at index (int)type, and the flag
            // is cleared at once so one change starts one fade.
            StartCoroutine("LerpIntoMaterial", s_TypeToMaterial[(int)type]);
            m_typeChanged = false;
        }
    }

    public IEnumerator LerpIntoMaterial(Material newMat)
    {
        Material mat = borderMesh.sharedMaterial;

        float t = 0.0f;
        while (t < 1.0f) 
        {
            // Advancing by Time.deltaTime*2 makes the blend take about half a second; t is clamped
            // so the last step lands exactly on the target.
            t += Time.deltaTime*2;
            if (t > 1.0f)
                t = 1.0f;

            // Reading renderer.material gives this renderer its own material instance, so the
            // blend leaves the shared material untouched; the blend starts from the original
            // shared material.
            borderMesh.material.Lerp(mat, newMat, t);
            yield return 0;
        }   

        // The copy made for the blend is destroyed once the target is in place.
        Destroy(borderMesh.material);
        borderMesh.sharedMaterial = newMat;
    }

    void OnDrawGizmosSelected()
    {
        if (borderMesh == null)
            return;

        // Lines run from a point 300 units left of the border's centre to the centre of each
        // linked region.
        if (oneSide != null)
            Debug.DrawLine(bounds.center + Vector3.left * 300, oneSide.bounds.center, Color.green);

        if (otherSide != null)
            Debug.DrawLine(bounds.center + Vector3.left * 300, otherSide.bounds.center, Color.green);
    }
}
