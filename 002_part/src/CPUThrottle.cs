using System;
using System.Threading;
using UnityEngine;

[Serializable]
public class CPUThrottle : MonoBehaviour
{
	public float capFps;

	public int timeLeft;

	public CPUThrottle()
	{
		___initializer();
	}

	public void LateUpdate()
	{
		// Reciprocal of the last frame time, e.g. 0.08 s gives 12.
		timeLeft = (int)(1f / Time.deltaTime);
		// Blocks the main thread each frame; capFps 12 sleeps 83 ms. Zero capFps divides by zero.
		Thread.Sleep((int)(1000f / capFps));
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
