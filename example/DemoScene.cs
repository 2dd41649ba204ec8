using UnityEngine;

namespace Example
{
	/// <summary>The engine demo scripts on the objects they expect.</summary>
	public static class DemoScene
	{
		/// <summary>The timeline settings asset of the scene.</summary>
		public static TimelineSettings timelineSettings;

		static GameObject Make(string name, Transform parent, params System.Type[] components) { return StrategyScene.Make(name, parent, components); }

		/// <summary>A unit cube mesh.</summary>
		public static Mesh Cube()
		{
			Mesh m = new Mesh();
			m.name = "Cube";
			Vector3[] v = new Vector3[8];
			for (int i = 0; i < 8; i++) v[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
			m.vertices = v;
			m.triangles = new int[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
			return m;
		}

		static GameObject Part(string name, Transform parent, Vector3 position, Material material)
		{
			GameObject go = Make(name, parent, typeof(MeshFilter), typeof(MeshRenderer));
			go.transform.localPosition = position;
			((MeshFilter)go.GetComponent(typeof(MeshFilter))).sharedMesh = Cube();
			go.renderer.sharedMaterial = material;
			return go;
		}

		public static void Build()
		{
			Material grey = StrategyScene.Mat("grey", Color.gray), red = StrategyScene.Mat("red", new Color(1, 0, 0, 1));
			GameObject cam = Make("MainCamera", null, typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 50, 0);
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			((Camera)cam.GetComponent(typeof(Camera))).orthographicSize = 40;

			// The ground, the walker on it and a camera that follows it.
			StrategyScene.Box("Ground", null, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20), grey);
			GameObject walker = Make("Walker", null, typeof(BoxCollider), typeof(FPSWalker));
			walker.transform.position = new Vector3(0, 0.4f, 0);
			GameObject walkerCam = Make("WalkerCamera", null, typeof(Camera), typeof(CopyTransform));
			((Camera)walkerCam.GetComponent(typeof(Camera))).enabled = false;
			((CopyTransform)walkerCam.GetComponent(typeof(CopyTransform))).source = walker.transform;

			// Rockets and damage: a rocket flies at a crate beside an explosive barrel.
			GameObject explosion = Make("Explosion", null, typeof(ParticleEmitter));
			Scene.MakePrefab(explosion);
			GameObject wreck = Make("Wreck", null, typeof(BoxCollider), typeof(Rigidbody), typeof(DamageReceiver));
			Scene.MakePrefab(wreck);
			GameObject crate = StrategyScene.Box("Crate", null, new Vector3(30, 1, 0), Vector3.one, grey);
			crate.AddComponent(typeof(Rigidbody));
			crate.AddComponent(typeof(DamageReceiver));
			GameObject barrel = StrategyScene.Box("Barrel", null, new Vector3(31.5f, 1, 0), Vector3.one, red);
			barrel.AddComponent(typeof(Rigidbody));
			Detonator bd = (Detonator)barrel.AddComponent(typeof(Detonator));
			bd.m_HitPoints = 5;
			bd.m_DetonationDelay = 0.5f;
			bd.explosion = explosion;
			bd.wreck = wreck;
			GameObject rocket = StrategyScene.Box("Rocket", null, new Vector3(30, 1, -6), new Vector3(0.3f, 0.3f, 1), red);
			((Rigidbody)rocket.AddComponent(typeof(Rigidbody))).velocity = new Vector3(0, 0, 5);
			Rocket rd = (Rocket)rocket.AddComponent(typeof(Rocket));
			rd.explosion = explosion;
			rd.wreck = wreck;
			Make("Trail", rocket.transform, typeof(ParticleEmitter)).transform.localPosition = new Vector3(0, 0, -1);

			// Mesh combining: one material, and several.
			GameObject one = Make("CombinedOne", null, typeof(CombineChildren));
			one.transform.position = new Vector3(-30, 0, 0);
			Part("PartA", one.transform, new Vector3(0, 0, 0), grey);
			Part("PartB", one.transform, new Vector3(2, 0, 0), grey);
			GameObject many = Make("CombinedMany", null, typeof(CombineChildren));
			many.transform.position = new Vector3(-30, 0, 10);
			Part("PartA", many.transform, new Vector3(0, 0, 0), grey);
			Part("PartB", many.transform, new Vector3(2, 0, 0), red);
			Part("PartC", many.transform, new Vector3(4, 0, 0), red);

			// The blur effect on a camera of its own.
			Make("BlurCamera", null, typeof(Camera), typeof(ShadowBlurEffect));

			// HTML textures: a handler whose links alternate, and a stress tester.
			GUITexture handlerPanel = StrategyScene.Panel("URLHandler", null, 0, 0.8f, 0.3f, 0.2f, true);
			((URLHandler)handlerPanel.gameObject.AddComponent(typeof(URLHandler))).t = (HTMLTexture)handlerPanel.texture;
			GUITexture stressPanel = StrategyScene.Panel("HTMLStressTester", null, 0.3f, 0.8f, 0.3f, 0.2f, true);
			((HTMLStressTester)stressPanel.gameObject.AddComponent(typeof(HTMLStressTester))).t = (HTMLTexture)stressPanel.texture;

			// The house editor and its billboarder, above the ground.
			GameObject houses = Make("Houses", null, typeof(ParticleEmitter), typeof(ParticleRenderer), typeof(HouseBillboarder));
			houses.transform.position = new Vector3(5, 0, 5);
			houses.particleEmitter.maxSize = 2;
			houses.particleEmitter.maxEnergy = 16;
			((ParticleRenderer)houses.GetComponent(typeof(ParticleRenderer))).uvAnimationYTile = 4;
			HouseBillboarder hb = (HouseBillboarder)houses.GetComponent(typeof(HouseBillboarder));
			hb.types = new int[0];
			hb.positions = new Vector3[0];
			Make("HouseEditor", null, typeof(HouseBillboardEditor)).transform.position = new Vector3(6, 3, 6);

			// Small ones.
			GUITexture drag = StrategyScene.Panel("DragMe", null, 0.45f, 0.45f, 0.1f, 0.1f, false);
			drag.gameObject.AddComponent(typeof(MoveGUIonDrag));
			((CPUThrottle)Make("Throttle", null, typeof(CPUThrottle)).GetComponent(typeof(CPUThrottle))).capFps = 200;
			Make("Debug", null, typeof(MouseDebug), typeof(CountryAISettings), typeof(StrategicPlayer));

			// A timeline, as a scene's own timeline class on an object, and the settings asset.
			DemoTimeline door = (DemoTimeline)Make("Door", null, typeof(DemoTimeline)).GetComponent(typeof(DemoTimeline));
			door.transform.position = new Vector3(-10, 0, -10);
			// A scene file holds empty strings, not nulls, for the state name and the unused state slots.
			door.stateName = "";
			for (int i = 0; i < door._states.Length; i++) door._states[i] = "";
			timelineSettings = (TimelineSettings)ScriptableObject.CreateInstance(typeof(TimelineSettings));
		}
	}

	/// <summary>The shortest timeline a scene can carry: a state change applies the state's setup.</summary>
	public class DemoTimeline : Timeline
	{
		public override void ChangeState(string state) { SetupState(state); }
		public override void HookUp() { }
	}
}
