/*
 * Blurs each camera frame by drawing a quad whose four texture units sample the source slightly
 * offset in each diagonal direction. The material is built from inline shader source that reads
 * the global __RenderTex four times, weighting each read by a constant alpha of 0.25, so the
 * output averages the four taps. OnRenderImage runs FourTapCone over the whole image; DownSample4x
 * draws the same quad with taps a full texel away.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Blur")]
[ExecuteInEditMode]
public class ShadowBlurEffect : MonoBehaviour {
	public int					levels = 2;

	/// <summary>
	/// Static, so one material is shared by every instance and by the static helpers; the getter
	/// creates it on first access.
	/// </summary>
	static Material				m_Material = null;

	protected static Material material {
		get {
			if (m_Material == null) {
				m_Material = new Material("Shader \"ConeTab\" {\n\tSubShader { Pass {\n \t\tZTest Always Cull Off ZWrite Off\n\t\tSetTexture [__RenderTex] { combine texture * constant alpha \t\t\tconstantColor (0,0,0,0.25) } \n\t\tSetTexture [__RenderTex] { combine texture * constant + previous \t\t\tconstantColor (0,0,0,0.25) }\n\t\tSetTexture [__RenderTex] { combine texture * constant + previous \t\t\tconstantColor (0,0,0,0.25) }\n\t\tSetTexture [__RenderTex] { combine texture * constant + previous \t\t\tconstantColor (0,0,0,0.25) }\n\t}}\n}");
			}

			return m_Material;
		}
	}

	protected void Start ()  {
		// Reading material here also builds it; on hardware that can't run the shader the
		// component disables itself and stops processing frames.
		if (!material.shader.isSupported) {
			enabled = false;
		}
	}

	public static void FourTapCone(RenderTexture source, Rect sourceRect, RenderTexture dest, Rect destRect) {
		// Makes dest the render target, then binds source under the name the shader's SetTexture
		// lines read.
		RenderTexture.active = dest;

		source.SetGlobalShaderProperty("__RenderTex");

		// Half a texel in UV units: for a 512-wide source, off is 0.5/512 ≈ 0.00098. Each corner
		// gets taps at (-off,-offy), (+off,-offy), (+off,+offy), (-off,+offy).
		float off = 0.5f/source.width;
		float offy = 0.5f/source.height;

		// Render4tapCone

		GL.PushMatrix();
		GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

		int i = 0;
		// LoadOrtho maps 0..1 onto the target, so a destRect of (0,0,1,1) fills dest; the quad is
		// drawn once per material pass.
		for (; i < material.passCount; ++i) {
			material.SetPass (i);

			GL.Begin(GL.QUADS);

			GL.MultiTexCoord2(0, sourceRect.xMin - off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(1, sourceRect.xMin + off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(2, sourceRect.xMin + off, sourceRect.yMin+offy);
			GL.MultiTexCoord2(3, sourceRect.xMin - off, sourceRect.yMin+offy);
			// Each vertex takes the texture coordinates set just before it, so the MultiTexCoord2
			// calls must come before its Vertex3.
			GL.Vertex3(destRect.xMin, destRect.yMin,  0.1f);

			GL.MultiTexCoord2(0, sourceRect.xMax-off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(1, sourceRect.xMax + off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(2, sourceRect.xMax + off, sourceRect.yMin+offy);
			GL.MultiTexCoord2(3, sourceRect.xMax - off, sourceRect.yMin+offy);
			GL.Vertex3(destRect.xMax, destRect.yMin,  0.1f);
			
			GL.MultiTexCoord2(0, sourceRect.xMax-off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(1, sourceRect.xMax + off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(2, sourceRect.xMax + off, sourceRect.yMax+offy);
			GL.MultiTexCoord2(3, sourceRect.xMax - off, sourceRect.yMax+offy);
			GL.Vertex3(destRect.xMax, destRect.yMax, 0.1f);
			
			GL.MultiTexCoord2(0, sourceRect.xMin - off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(1, sourceRect.xMin + off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(2, sourceRect.xMin + off, sourceRect.yMax+offy);
			GL.MultiTexCoord2(3, sourceRect.xMin - off, sourceRect.yMax+offy);
			GL.Vertex3(destRect.xMin, destRect.yMax, 0.1f);
			
			GL.End();
		}

		// Restores the matrices saved by PushMatrix so later rendering does not keep the ortho
		// projection.
		GL.PopMatrix();
	}

	public static void DownSample4x(RenderTexture source, Rect sourceRect, RenderTexture dest, Rect destRect) {
		RenderTexture.active = dest;

		source.SetGlobalShaderProperty("__RenderTex");

		// A full texel rather than a half: for a 512-wide source, off is 1/512 ≈ 0.00195,
		// spreading the four taps twice as far as FourTapCone.
		float off = 1.0f/source.width;
		float offy = 1.0f/source.height;

		GL.PushMatrix();
		GL.LoadOrtho();

		int i = 0;
		for (; i < material.passCount; ++i) {
			material.SetPass (i);

			GL.Begin(GL.QUADS);

			GL.MultiTexCoord2(0, sourceRect.xMin - off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(1, sourceRect.xMin + off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(2, sourceRect.xMin + off, sourceRect.yMin+offy);
			GL.MultiTexCoord2(3, sourceRect.xMin - off, sourceRect.yMin+offy);
			GL.Vertex3(destRect.xMin, destRect.yMin,  0.1f);

			GL.MultiTexCoord2(0, sourceRect.xMax-off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(1, sourceRect.xMax + off, sourceRect.yMin-offy);
			GL.MultiTexCoord2(2, sourceRect.xMax + off, sourceRect.yMin+offy);
			GL.MultiTexCoord2(3, sourceRect.xMax - off, sourceRect.yMin+offy);
			GL.Vertex3(destRect.xMax, destRect.yMin,  0.1f);
			
			GL.MultiTexCoord2(0, sourceRect.xMax-off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(1, sourceRect.xMax + off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(2, sourceRect.xMax + off, sourceRect.yMax+offy);
			GL.MultiTexCoord2(3, sourceRect.xMax - off, sourceRect.yMax+offy);
			GL.Vertex3(destRect.xMax, destRect.yMax, 0.1f);
			
			GL.MultiTexCoord2(0, sourceRect.xMin - off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(1, sourceRect.xMin + off, sourceRect.yMax-offy);
			GL.MultiTexCoord2(2, sourceRect.xMin + off, sourceRect.yMax+offy);
			GL.MultiTexCoord2(3, sourceRect.xMin - off, sourceRect.yMax+offy);
			GL.Vertex3(destRect.xMin, destRect.yMax, 0.1f);
			
			GL.End();
		}

		GL.PopMatrix();
	}


	// Called by the camera to apply the image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination) {
		Debug.Log ("Blurring");
		FourTapCone(source, new Rect(0,0,1,1), destination, new Rect(0,0,1,1));

	}
}
