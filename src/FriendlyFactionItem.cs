using UnityEngine;

[AddComponentMenu("Strategic/Friendly Faction Item")]
public class FriendlyFactionItem : MonoBehaviour
{
    public Renderer icon;
    public Renderer bar;
    public TextMesh factionName;
    public Faction faction;

    public void DisplayFaction(Faction _faction) {
    	faction = _faction;
    	icon.material.mainTexture = faction.icon;
    	
    	// Renderer.material returns a per-renderer copy, so this tint leaves other items
    	// unchanged.
    	// Standing sets the bar alpha, so values outside 0 to 1 fall outside normal opacity.
    	bar.material.color = new Color(0.5f, 1f, 0f, faction.playerStanding);
    	
    	factionName.text = faction.factionName;
    }
    
    public void SetPosition(float x) {
    	
    }
}
