/*
 * Shows an HTML card for the selected faction on a GUITexture backed by an HTMLTexture. Setting
 * selected to a faction shows the card and rebuilds its HTML: a name heading, optional info text
 * and one link for each action. Setting it to null hides the card and blanks the page. A click on
 * an action link reaches OnFactionAction with the action's index; that method clears the selection
 * and starts the action's Execute coroutine.
 */
using UnityEngine;
using System.Text;

[AddComponentMenu("Strategic/Faction Card Manager")]
public class FactionCardMgr : MonoBehaviourExt
{
    private static FactionCardMgr s_FactionCardMgrInstance;
	public Script htmlHeader;
	public Script htmlFooter;
	public GUITexture card;
    private HTMLTexture htmlTexture;

	/// <summary>
	/// Lazily finds the manager if Awake hasn't run yet; it logs an error and returns null when
	/// there is none.
	/// </summary>
	public static FactionCardMgr instance
    {
        get
        {
            if( s_FactionCardMgrInstance == null )
            {
                s_FactionCardMgrInstance = FindObjectOfType(typeof(FactionCardMgr)) as FactionCardMgr;
                if( s_FactionCardMgrInstance == null ) {
                    Debug.LogError("Could not locate a FactionCardMgr object. You have to have exactly one FactionCardMgr in the scene.");
                }
            }
            return s_FactionCardMgrInstance;
        }
    }

	private Faction m_SelectedFaction;
	public Faction selected {
		get { return m_SelectedFaction; }
		set {
			// The field is stored before GenerateHTML runs, because GenerateHTML reads selected.
			m_SelectedFaction = value;
			if(value == null) {
				HideCard();
			} else {
				ShowCard();
				htmlTexture.html = GenerateHTML();
			}
		}
	}

    void Awake()
    {
        s_FactionCardMgrInstance = this;
    }

    void Start()
    {
        if (card == null) {
        	Debug.LogError("You have to bind a GUITexture to the card attribute", this);
        } else {
        	htmlTexture = card.texture as HTMLTexture;
        	if (htmlTexture  == null) {
        	    Debug.LogError("The card GUITexture has to have a HTMLTexture", card);
        	}
            // Start hides the card, and this needs htmlTexture to be bound, because HideCard
            // writes to it.
            HideCard();
        }
    }

    private void ShowCard() {
    	card.gameObject.active = true;
    }

    private void HideCard() {
        card.gameObject.active = false;
        // Loading about:blank clears the old faction's page, so it is not seen briefly the next
        // time the card is shown.
        htmlTexture.url = "about:blank";
    }

    private string GenerateHTML() {
		System.Text.StringBuilder output = new System.Text.StringBuilder();
		output.Append(htmlHeader.ToString()).Append("<h1>").Append(selected.factionName).Append("</h1>\n") ;
		if(selected.factionInfoText != null) {
			output.Append(selected.factionInfoText.ToString()).Append("\n<a class=\"more\" href=\"#\">more</a>\n");
		}
		output.Append("<h2>Actions</h2><table class=\"deflist\" width=\"100%\">\n");
		int i = 0 ;
		// Each link carries the loop index i, which is the position in selected.actions that
		// OnFactionAction later parses; the actions property is queried again there, so the child
		// components must not change between the two calls.
		foreach(FactionAction action in selected.actions) {
			output.Append("<tr><th><a href=\"")
				.Append(this.URLForMessage("OnFactionAction", i.ToString()))
				.Append("\">")
				.Append(action.humanName)
				.Append("</a></th><td>")
				.Append("\n<a class=\"more\" href=\"#\">?</a></td></tr>");
			i++ ;
		}
		output.Append("</table>");
		output.Append(htmlFooter.ToString());
		return output.ToString();
    }

	public void OnFactionAction(string actionNumber) {
		if(selected == null)
			return;
		// The action is looked up before the selection is cleared, because selected.actions can't
		// be read once selected is null; a string that isn't a number makes int.Parse throw.
		FactionAction action = selected.actions[int.Parse(actionNumber)];
		// Clearing the selection hides the card before the action runs, for example before a map
		// pick.
		selected = null;
        action.StartCoroutine("Execute");
	}
}
