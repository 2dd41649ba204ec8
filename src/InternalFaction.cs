/*
 * Extends Faction with a per-component base alignment that defaults to Israel.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Internal Faction")]
public class InternalFaction : Faction {

	public enum BaseAlignment { Israel, Palestine };
	public BaseAlignment baseAlign = BaseAlignment.Israel;
	
}
