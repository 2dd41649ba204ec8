/**
 * \ingroup group_logicalcomponents
 * 
 * \class MonoBehaviourExt
 */
using UnityEngine;

public abstract class MonoBehaviourExt: MonoBehaviour
{

	/// <summary>
	/// Walks from this transform up to the root, inserting each name at the front, so Door under
	/// House gives "/House/Door".
	/// </summary>
	public string scenePath
	{
		get
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (Transform t0=transform; t0!=null; t0=t0.parent)
			{
				sb.Insert(0, "/"+t0.name);
			}
			return sb.ToString();
		}
	}

	/// <summary>
	/// Same walk as scenePath, but each name is URL-escaped so spaces or slashes in a name cannot
	/// break the path used by URLForMessage.
	/// </summary>
	public string escapedScenePath
	{
		get
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (Transform t0=transform; t0!=null; t0=t0.parent)
			{
				sb.Insert(0, "/"+WWW.EscapeURL(t0.name));
			}
			return sb.ToString();
		}
	}

	public bool IsDirty
	{
		// True once SetAllDirty has raised the shared counter past the value this instance last
		// copied in NotDirty.
		get{ return myDirtyNr < dirtyNr; }
	}

	private static int dirtyNr = 0;

	private int myDirtyNr = 0;

	[HideInInspector]
	public string ownedByState = "";

	public bool belongsToState { get { return ownedByState != ""; } }

	/// <summary>
	/// For Door under House, ("Open", "x") gives "unity:Open@/House/Door?x"; the overloads below
	/// drop the parameter, then the message name.
	/// </summary>
	public string URLForMessage( string messageName, string param)
	{
		return string.Format("unity:{0}@{1}?{2}", messageName, escapedScenePath, param);
	}
	
	public string URLForMessage( string messageName)
	{
		return string.Format("unity:{0}@{1}", messageName, escapedScenePath);
	}

	public string URLForMessage()
	{
		return string.Format("unity:{0}", escapedScenePath);
	}

	/// <summary>
	/// Recursive function to find a named child in the transform hierachy. Depth first search.
	/// </summary>
	public static Transform FindChildByName(Transform src, string name)
	{
		// Tests src itself first, so the search can return the starting transform; null when
		// nothing matches.
		if (src.name == name )
		{
			return src;
		}

		return DoFindChildByName(src, name);
	}

	/// <summary>
	/// Helper function to find the named child.
	/// </summary>
	private static Transform DoFindChildByName(Transform src, string name)
	{
		// Each child's whole subtree is searched before the next sibling, so a deep match under an
		// earlier child wins over a later direct child.
		foreach (Transform child in src)
		{
			if( child.name == name )
			{
				return child;
			}
			Transform r = DoFindChildByName(child, name);
			if( r != null )
			{
				return r;
			}
		}
		return null;
	}

	public virtual float SnapToLength( float length)
	{
		return length;
	}
	
	public virtual float GetExecutionTime( ref Vector3 position)
	{
		return 1;
	}

	public static void SetAllDirty()
	{
		// Makes every instance dirty at once; each stays dirty until it calls NotDirty.
		dirtyNr++;
	}

	public void NotDirty()
	{
		myDirtyNr = dirtyNr;
	}

	public virtual string GetLabel( bool adv)
	{
		return "MBE";
	}
	
	public virtual void DrawGizmo( ref Vector3 position, ref int stackNr)
	{
		
	}
}
