using System;
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	/// <summary>A GUI toolkit component hosted as the editor's scene view hosted it.</summary>
	public class GuiScene
	{
		public List<Draw> lastDraws = new List<Draw>();

		public static GuiScene Build(string typeName)
		{
			return null;
		}

		public void Pump()
		{
		}

		public void Type(string text)
		{
		}
	}
}
