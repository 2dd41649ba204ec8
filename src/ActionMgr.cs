/*
 * Drives one status window: a GUITexture whose HTMLTexture shows a title and body text between
 * HTML header and footer scripts. The instance is reached through the static instance property.
 * Callers set title and text, then call Rebuild to render and show the window, or call Clear to
 * reset and hide it. Start must bind htmlTexture before Rebuild can write to it.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Action Manager")]
public class ActionMgr : MonoBehaviour
{
    private static ActionMgr s_ActionMgrInstance;

	public GUITexture statusWindow;
    private HTMLTexture htmlTexture;
	public Script htmlHeader;
	public Script htmlFooter;
	
	/// <summary>
	/// Awake normally sets the instance, but if it hasn't run yet the scene is searched; when no
	/// object is found, an error is logged and null is returned.
	/// </summary>
	public static ActionMgr instance
    {
        get
        {
            if( s_ActionMgrInstance == null )
            {
                s_ActionMgrInstance = FindObjectOfType(typeof(ActionMgr)) as ActionMgr;
                if( s_ActionMgrInstance == null ) {
                    Debug.LogError("Could not locate a ActionMgr object. You have to have exactly one FactionCardMgr in the scene.");
                }
            }
            return s_ActionMgrInstance;
        }
    }
    
    /// <summary>
    /// Visibility is the active state of the whole status window object, not just the texture.
    /// </summary>
    public bool visible { get { return statusWindow.gameObject.active; } set { statusWindow.gameObject.active = value; } }
    
    private string m_Title;
    public string title { get { return m_Title; } set { m_Title = value; } }
    
    private string m_Text;
    public string text { get { return m_Text; } set { m_Text = value; } }
    
    void Awake()
    {
        s_ActionMgrInstance = this;
    }
    
    void Start()
    {
    	if (statusWindow == null) {
    		Debug.LogError("You have to bind a GUITexture to the statusWindow attribute", this);
    	} else {
    	    htmlTexture = statusWindow.texture as HTMLTexture;
    	    if (htmlTexture  == null) {
    	        Debug.LogError("The Status Window GUITexture has to have a HTMLTexture", statusWindow);
        	}
            // The window starts hidden and is shown only by Rebuild.
            visible = false;
        }
    }
    
    /// <summary>
    /// Only the stored strings and visibility are reset; the HTML already on the texture stays
    /// until the next Rebuild.
    /// </summary>
    public void Clear()
    {
    	m_Text = "";
    	m_Title = "";
    	visible = false;
    }
    
    public void Rebuild()
    {
  		System.Text.StringBuilder output = new System.Text.StringBuilder();
		// Title and text are appended as-is, so they may carry their own markup; for example,
		// title "Subvert" becomes "<h1>Subvert</h1>" after the header.
		output.Append(htmlHeader.ToString()).Append("<h1>").Append(m_Title).Append("</h1>\n") ;
		output.Append(m_Text);
		output.Append(htmlFooter.ToString());
	    htmlTexture.html = output.ToString() ;
   		visible = true;
    }
}
