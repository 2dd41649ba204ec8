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
    	var res = bar.material;
    	// Standing sets the bar alpha, so values outside 0 to 1 fall outside normal opacity.
    	var res2 = new Color(0.5f, 1f, 0f, faction.playerStanding);
    	res.color = res2;
    	
    	factionName.text = faction.factionName;
    }
    
    public void SetPosition(float x) {
    	
    }
}
