/*
 * A faction whose attached TextMesh, if any, shows its name and player standing on two lines; the
 * label is refreshed on wake and after every reaction.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Distant Country")]
class DistantCountry : Faction
{
	public override void ReactTo(Opinion opi) {
		// The base call updates playerStanding first, so the label shows the new value.
		base.ReactTo(opi);
		UpdateText();
	}
	
	public void UpdateText() {
		TextMesh text = GetComponent(typeof(TextMesh)) as TextMesh;
		if(text) {
			text.text = string.Format("{0}\n{1}", factionName, playerStanding);
		}
	}
	
	public void Awake() {
		UpdateText();
	}
	
}
