using UnityEngine;

namespace Example
{
	/// <summary>The engine demo scripts on the objects they expect.</summary>
	public static class DemoScene
	{
		public static void Build()
		{
		}
	}
}
