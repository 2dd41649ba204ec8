// Stand-in of the Standard Assets script MeshCombineUtility, written from its caller
// (CombineChildren): combines mesh instances into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>Every instance's vertices taken through its matrix, and the triangles of its sub-mesh
	/// re-indexed to where its vertices landed. Strips are not generated: a list of triangles serves
	/// both cases.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>(), normals = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<int> triangles = new List<int>();
		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null) continue;
			int offset = vertices.Count;
			foreach (Vector3 v in combine.mesh.vertices) vertices.Add(combine.transform.MultiplyPoint(v));
			Vector3[] sourceNormals = combine.mesh.normals;
			for (int i = 0; i < combine.mesh.vertices.Length; i++)
				normals.Add(i < sourceNormals.Length ? combine.transform.MultiplyVector(sourceNormals[i]).normalized : Vector3.up);
			Vector2[] sourceUV = combine.mesh.uv;
			for (int i = 0; i < combine.mesh.vertices.Length; i++)
				uv.Add(i < sourceUV.Length ? sourceUV[i] : Vector2.zero);
			foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex)) triangles.Add(index + offset);
		}
		Mesh mesh = new Mesh();
		mesh.name = "Combined Mesh";
		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.uv = uv.ToArray();
		mesh.triangles = triangles.ToArray();
		return mesh;
	}
}
