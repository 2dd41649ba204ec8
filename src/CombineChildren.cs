using System;
using System.Collections;
using UnityEngine;

/** \ingroup group_midlevel
 *
 * \class CombineChildren
 * Combine meshes at startup.
 *
 * This is useful as a performance optimization since it
 * makes it possible for Unity to batch the geometry together and draw
 * it all in one draw call instead of several ones.
 *
 * \note
 * If you attach this script as a parent to some game objects,
 * those objects and their child objects will be combined into one object at start up.
 * 
 * \note
 * The child game objects will be disabled and the parent object will use all the child's meshes to form one large mesh.
 * Then it will attach a mesh filter and a mesh renderer to this game object.
 * When combining meshes, several previously used features are no longer usable:
 * - Blend Shapes
 * - Skinned Meshes
 * - Billboards or any other mesh renderer derived from MeshRenderer.
 * 
 * 
 * \note
 * If you use different materials on your meshes, you will
 * still have to make additional draw calls for each different material.
 * A good way to set up your geometry to render fast is to plot your 3D environment out on a
 * grid, and then break each square on the grid out as an individual game object. You can then use this
 * grid break up your scene into chunks that are close enough to see, or not close enough to see - which
 * makes things render much faster.
 *
 * \sa \ref scripting-combine-meshes
 */
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
	public bool				generateTriangleStrips = true;

	/// <summary>
	/// GetComponentsInChildren also returns this object's own MeshFilter, so its mesh is merged
	/// along with the children's.
	/// </summary>
	private void Start() {
		var filters 	= GetComponentsInChildren(typeof(MeshFilter));
		// Child vertices are first taken to world space and then into this object's local space,
		// so the combined mesh lines up when attached here.
		var myTransform 	= transform.worldToLocalMatrix;
		var materialToMeshLookup	= new Hashtable();

		for (var i=0;i<filters.Length;i++)
		{
			var filter			= filters[i] as MeshFilter;
			var curRenderer		= filters[i].renderer;

			MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance ();
			instance.mesh = filter.sharedMesh;

			// Filters with no renderer, a disabled renderer or no mesh are left as they are and
			// not merged.
			if (curRenderer != null && curRenderer.enabled && instance.mesh != null) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;

				var materials = curRenderer.sharedMaterials;
				for (var m=0;m<materials.Length;m++)
				{
					// Materials beyond the last submesh reuse that submesh. With 3 materials and 2
					// submeshes, m = 2 uses submesh 1.
					instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

					// Meshes are grouped by shared material; looking up a missing key gives null.
					ArrayList objects = (ArrayList)materialToMeshLookup[materials[m]];
					if (objects != null) {
						objects.Add (instance);
					}
					else {
						objects = new ArrayList ();
						objects.Add (instance);
						materialToMeshLookup.Add (materials[m], objects);
					}
				}

				// Only the renderer is turned off so the geometry isn't drawn twice; the child
				// GameObjects stay active.
				curRenderer.enabled = false;
			}
		}

		foreach (DictionaryEntry de in materialToMeshLookup)
		{
			ArrayList elements = (ArrayList) de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

			// We have a maximum of one material, so just attach the mesh to our own game object
			if (materialToMeshLookup.Count == 1)
			{
				// Make sure we have a mesh filter & renderer
				#pragma warning disable 168
				if (GetComponent(typeof(MeshFilter)) == null)
					gameObject.AddComponent(typeof(MeshFilter));
				#pragma warning restore 168
				
				if (!GetComponent("MeshRenderer"))
					gameObject.AddComponent("MeshRenderer");

				// If this object had its own mesh, that mesh was already merged above and is
				// replaced here by the combined one.
				MeshFilter meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				renderer.material = (Material)de.Key;
				renderer.enabled = true;
			}
			// We have multiple materials to take care of, build one mesh / gameobject for each material
			// and parent it to this object
			else
			{
				var go = new GameObject("Combined mesh");

				// An identity local transform keeps the vertices, already in this object's space,
				// in place.
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localPosition = Vector3.zero;
				go.AddComponent(typeof(MeshFilter));
				go.AddComponent("MeshRenderer");
				go.renderer.material = (Material)de.Key;
				MeshFilter meshFilter = (MeshFilter) go.GetComponent(typeof(MeshFilter));
				meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
			}
		}
	}
}
