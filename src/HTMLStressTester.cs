/*
 * Each frame replaces the linked HTMLTexture's html with fixed text and a frame count, so the
 * markup always changes.
 */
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
		int shown = c;
		// checked makes the increment throw on overflow instead of wrapping.
		c = checked(shown + 1);
		t.html = RuntimeServices.op_Addition(RuntimeServices.op_Addition("æøåÆØÅ=", shown), "&lt;<br>");
	}

	public void Main()
	{
	}

	internal void ___initializer()
	{
		c = 0;
	}
}
