/*
 * Holds four integer budget settings and exposes them as a static instance that is set in Awake,
 * so it is null before then. saveData copies the settings to and from a Hashtable under fixed
 * keys.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Strategic/Fiscal Settings")]
public class FiscalSettings : MonoBehaviour {
	public static FiscalSettings instance = null;
	
    public int welfare = 1;
	public int education = 10;
    public int infrastructure = 20;
    public int stash = 10;
	
	public Hashtable saveData {
		get {
			Hashtable r = new Hashtable();
			r["welfare"] = this.welfare;
			r["education"] = this.education;
			r["infrastructure"] = this.infrastructure;
			r["stash"] = this.stash;
			return r;
		}
		set {
			// Each value must be a boxed int: a missing key throws NullReferenceException, and any
			// other numeric type throws InvalidCastException.
			this.welfare = (int)value["welfare"];
			this.education = (int)value["education"];
			this.infrastructure = (int)value["infrastructure"];
			this.stash = (int)value["stash"];
		}
	}
	
    void Awake()
    {
    	instance = this;
    }
    
}
