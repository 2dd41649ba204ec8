/*
 * Turns left mouse clicks into selections on the faction list or the map, and lets other code wait
 * for the player to pick a region or a faction. A click is dropped when it hits anything seen by a
 * camera drawn over the map, or lands inside an active GUITexture. Otherwise the GUI camera is
 * tried first and the map camera second. The click mode decides what a hit does: in the main mode
 * it selects, and in a pick mode a hit of the wanted kind is handed to Click, which stores it so
 * the waiting pick coroutine can finish, while the mode goes back to main.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Map Clicker")]
public class MapClicker : MonoBehaviour, IClickHandler
{
    /// <summary>
    /// Set by Awake; the getter searches the scene only when it is read before any MapClicker has
    /// woken.
    /// </summary>
    private static MapClicker s_MapClickerInstance;

    public static MapClicker instance {
        get {
            if (s_MapClickerInstance == null)
            {
                s_MapClickerInstance = FindObjectOfType(typeof(MapClicker)) as MapClicker;
                if (s_MapClickerInstance == null)
                    Debug.LogError("Could not locate a MapClicker object. You have to have exactly one MapClicker in the scene.");
            }

            return s_MapClickerInstance;
        }
    }

    void Awake() {
        s_MapClickerInstance = this;
    }

    /// <summary>
    /// kMainMode selects what is clicked; each pick mode accepts only its own kind of target and
    /// ignores the other.
    /// </summary>
    private enum Mode
    {
        kMainMode,
        kPickFaction,
        kPickRegion
    }

    private Mode clickMode = Mode.kMainMode;

    /// <summary>
    /// Called by Update in a pick mode; setting clicked ends the wait loop of the running pick
    /// coroutine on its next frame.
    /// </summary>
    public void Click(GameObject clickedOn)
    {
        clicked = clickedOn;
    }

    private IClickHandler pickHandler;

    /// <summary>
    /// Sets the mode and waits a frame at a time until a click arrives, then stores the MapRegion
    /// of the clicked object, or null when it has none.
    /// </summary>
    private IEnumerator DoPickRegion(Retval rv)
    {
        clickMode = Mode.kPickRegion;
        pickHandler = this;

        do
            yield return new WaitForSeconds(0);
        while (clicked == null);

        rv.value = clicked.GetComponent(typeof(MapRegion)) as MapRegion;
    }

    /// <summary>
    /// Same wait as DoPickRegion, storing the clicked object's Faction instead.
    /// </summary>
    private IEnumerator DoPickFaction(Retval rv)
    {
        clickMode = Mode.kPickFaction;
        pickHandler = this;

        do
            yield return new WaitForSeconds(0);
        while (clicked == null);

        rv.value = clicked.GetComponent(typeof(Faction)) as Faction;
    }

    /// <summary>
    /// Returned to the caller at once: value is filled when the pick finishes, and coroutine can be
    /// yielded on to wait for that.
    /// </summary>
    public class Retval {
        public Object value;
        public Coroutine coroutine;
    }

    public static Retval PickRegion() 
    {
        Retval retVal = new Retval();

        // Clearing clicked first keeps a click from an earlier pick from ending this one at once.
        instance.clicked = null;

        GameObject g = instance.gameObject;
        // Deactivating the object stops the coroutines running on it, so a pick still waiting is
        // dropped before the new one starts and its Retval keeps a null value.
        g.active = false;
        g.active = true;
        retVal.coroutine = instance.StartCoroutine("DoPickRegion", retVal);

        return retVal;
    }

    /// <summary>
    /// Same sequence as PickRegion, waiting for a faction instead.
    /// </summary>
    public static Retval PickFaction() {
        Retval retVal = new Retval();

        instance.clicked = null;

        GameObject g = instance.gameObject;
        g.active = false;
        g.active = true;
        retVal.coroutine = instance.StartCoroutine("DoPickFaction", retVal);

        return retVal;
    }

    /// <summary>
    /// Cameras drawing to the same target as mapCamera at a greater depth; a raycast hit through
    /// any of them swallows the click.
    /// </summary>
    public ArrayList camerasAbove;
    public Camera mapCamera;
    private Camera guiCamera;

    private GameObject clicked;

    void Start()
    {
        camerasAbove = new ArrayList();

        foreach (Camera camera in Camera.allCameras)
        {
            // A camera on the GUI layer is the GUI camera; one on any other layer drawing to the
            // map's target at greater depth counts as covering the map.
            if (camera.gameObject.layer == (int)GOLayer.kGui)
                guiCamera = camera;
            else if (camera.targetTexture == mapCamera.targetTexture &&
                     camera.depth > mapCamera.depth)
                camerasAbove.Add(camera);
        }

        if (guiCamera == null)
            Debug.LogError("Unable to find GuiCamera... camera must be in the GUI layer");
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // If we click on something with a camera over the map, then we just
            // surrender in the same way Microsoft did

            RaycastHit hitInfo;

            MapRegion hitRegion = null;
            // Any collider hit through a camera over the map ends handling of this click, whatever
            // the mode.
            foreach (Camera camera in camerasAbove)
            {
                if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), 
                                    out hitInfo, float.PositiveInfinity))
                    return;
            }

            foreach (GUITexture pressable in FindObjectsOfType(typeof(GUITexture)))
            {
                if (!pressable.gameObject.active || !pressable.enabled)
                    continue;

                // Screen rectangle of the texture from its normalized position and scale plus
                // pixelInset: with position.x 0.5, scale.x 0.2, a 1000-pixel-wide screen and
                // camera, and inset xMin -10, xMax 10, x is 390 and width 220, so clicks from 390
                // to 610 fall on the texture.
                float width = pressable.transform.localScale.x * Camera.main.pixelWidth + 
                              pressable.pixelInset.xMax - pressable.pixelInset.xMin;
                float height = pressable.transform.localScale.y * Camera.main.pixelHeight + 
                               pressable.pixelInset.yMax - pressable.pixelInset.yMin;
                float x = ((pressable.transform.position.x - pressable.transform.localScale.x/2)*Screen.width) + 
                          pressable.pixelInset.xMin;
                float y = ((pressable.transform.position.y - pressable.transform.localScale.y/2)*Screen.height) + 
                          pressable.pixelInset.yMin;
                if (Input.mousePosition.x >= x && Input.mousePosition.x <= x + width && 
                    Input.mousePosition.y >= y && Input.mousePosition.y <= y + height)
                    return;
            }
            
            // First of all, let's check the GUI camera...
            if (Physics.Raycast(guiCamera.ScreenPointToRay(Input.mousePosition), 
                                   out hitInfo, float.PositiveInfinity))
            {
                // Traverse up in hierarchy until we get to a friendlyFactionItem...
                Transform parent = hitInfo.collider.transform;
                FriendlyFactionItem ffi = null;

                // Walks from the hit collider up through its parents, so a hit on any child of a
                // FriendlyFactionItem counts; a GUI hit with none falls through to the map
                // raycast.
                while (parent != null)
                {
                    ffi = parent.GetComponent(typeof(FriendlyFactionItem)) as FriendlyFactionItem;
                    if (ffi != null)
                        break;

                    parent = parent.parent;
                }

                if (ffi != null)
                {
                    switch(clickMode)
                    {
                        case Mode.kMainMode: {
                            FactionCardMgr.instance.selected = ffi.faction;
                            return;
                        }
                        case Mode.kPickFaction: {
                            pickHandler.Click(ffi.faction.gameObject);
                            clickMode = Mode.kMainMode;
                            return;
                        }

                        // A faction click while waiting for a region is swallowed rather than
                        // passed on to the map.
                        case Mode.kPickRegion: {
                            return;
                        }
                    }
                }
            }

            

            // Otherwise, fall back to our default camera...
            if (Physics.Raycast(mapCamera.ScreenPointToRay(Input.mousePosition), 
                                   out hitInfo, float.PositiveInfinity))
            {
                // A hit collider that belongs to no region is ignored.
                hitRegion = MapRegion.Find(hitInfo.collider);
                if (hitRegion != null)
                {
                    switch(clickMode)
                    {
                        case Mode.kMainMode: {
                            MapManager.instance.selected = hitRegion;
                            // DontRequireReceiver lets the message go out even when nothing on the
                            // region handles RegionWasClicked.
                            hitRegion.SendMessage("RegionWasClicked", null, SendMessageOptions.DontRequireReceiver);
                            break;
                        }
                        // While waiting for a faction, map clicks are ignored and the pick keeps
                        // waiting.
                        case Mode.kPickFaction: {
                            break;
                        }

                        case Mode.kPickRegion: {
                            // The mode returns to main after the hand-over, so later clicks select
                            // normally again.
                            pickHandler.Click(hitRegion.gameObject);
                            clickMode = Mode.kMainMode;
                            break;
                        }
                    }
                }
            }            
        }
    }
}
