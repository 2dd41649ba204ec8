using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class HTMLStressTester : MonoBehaviour
{
	public HTMLTexture t;

	public int c;

	public HTMLStressTester()
	{
		___initializer();
	}

	public void Update()
	{
		HTMLTexture hTMLTexture = t;
		string arg = "æøåÆØÅ=";
		int num = c;
		// The value before incrementing is shown; checked throws once the counter passes
		// int.MaxValue.
		c = checked(num + 1);
		// New markup every frame, so the texture must re-render the entity, line break and growing
		// number each time.
		hTMLTexture.html = RuntimeServices.op_Addition(RuntimeServices.op_Addition(arg, (object)num), "&lt;<br>");
	}

	public void Main()
	{
	}

	internal void ___initializer()
	{
		c = 0;
	}
}
