/** \ingroup group_components_misc
 * 
 * \class CopyTransform
 * 
 * Script to force the user's perspective to track the transform
 */
using UnityEngine;
public class CopyTransform : MonoBehaviour {

	public Transform source;

	/// <summary>
	/// Copies only position; rotation and scale stay. source must be assigned or this throws every
	/// frame.
	/// </summary>
	void Update () {
		transform.position = source.position;
	}
}
