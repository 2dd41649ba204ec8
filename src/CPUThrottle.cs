using System;
using System.Threading;
using UnityEngine;

[Serializable]
public class CPUThrottle : MonoBehaviour
{
	public float capFps;

	public int timeLeft;

	// Measures the frame's own work, from the end of the last sleep.
	private System.Diagnostics.Stopwatch frameWork = System.Diagnostics.Stopwatch.StartNew();

	public CPUThrottle()
	{
		___initializer();
	}

	public void LateUpdate()
	{
		// Reciprocal of the last frame time, e.g. 0.08 s gives 12.
		timeLeft = (int)(1f / Time.deltaTime);
		// Blocks the main thread for what is left of the frame; capFps 12 gives frames of 83 ms. Zero
		// capFps divides by zero.
		Thread.Sleep(Math.Max(0, (int)(1000f / capFps) - (int)frameWork.ElapsedMilliseconds));
		frameWork.Restart();
	}

	public void Main()
	{
	}

	internal void ___initializer()
	{
		capFps = 12f;
		timeLeft = 1;
	}
}
