/*
 * Runs the "demo" scene in xUnit facts and checks its scripts: rockets and splash damage, the
 * walker and its camera, mesh combining, the blur's GL calls, HTML link handlers, the house editor
 * and a few small helpers. Each fact builds a fresh Run, drives it with text commands such as
 * "wait", "frames", "axis", "hold", "mouse", "link" or "send", and reads state back through
 * GameObject.Find paths and Run.Get. GL.calls and ShadowBlurEffect's private static m_Material
 * outlive a single fact, so the blur fact clears the first before counting and sets the second
 * back to null when done.
 */
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

public class DemoTests
{
	[Fact]
	public void ARocketHitsTheCrateAndSetsOffTheBarrel()
	{
		Run run = new Run("demo");
		run.Do("wait 3");
		Assert.Null(GameObject.Find("/Rocket"));
		Assert.Null(GameObject.Find("/Barrel"));
		DamageReceiver crate = run.Get<DamageReceiver>("/Crate");
		Assert.Equal(80f, crate.m_HitPoints);
		Assert.True(crate.transform.position.y > 1.5f);
		// Each blast spares the wreck it leaves: the rocket's wreck takes the barrel's blast only.
		System.Collections.Generic.List<float> wrecks = new System.Collections.Generic.List<float>();
		// Sorting below makes the check independent of the order FindObjectsOfType returns the
		// wrecks in.
		foreach (DamageReceiver r in Object.FindObjectsOfType(typeof(DamageReceiver)))
			if (r.name == "Wreck(Clone)") wrecks.Add(r.m_HitPoints);
		wrecks.Sort();
		Assert.Equal(new[] { 90f, 100f }, wrecks);
		Assert.NotNull(GameObject.Find("/Explosion(Clone)"));
		ParticleEmitter trail = run.Get<ParticleEmitter>("/Trail");
		Assert.False(trail.emit);

		// Without a hit, a rocket goes off after its delay.
		GameObject lone = new GameObject("Lone");
		// The object is kept inactive while its collider and rocket are added and the delay is
		// set, and turned on only after that.
		lone.active = false;
		lone.transform.position = new Vector3(100, 0, 100);
		lone.AddComponent(typeof(BoxCollider));
		((Rocket)lone.AddComponent(typeof(Rocket))).m_AutoDetonateDelay = 0.5f;
		lone.active = true;
		// The delay is 0.5 seconds: after 0.4 the rocket still exists, and after 0.4 + 0.2 = 0.6
		// it is gone.
		run.Do("wait 0.4");
		Assert.NotNull(GameObject.Find("/Lone"));
		run.Do("wait 0.2");
		Assert.Null(GameObject.Find("/Lone"));
	}

	[Fact]
	public void SplashDamageFallsOffLinearlyAndDeathDetonates()
	{
		Run run = new Run("demo");
		DamageReceiver crate = run.Get<DamageReceiver>("/Crate");
		// Splash radii 2 and 6 at a distance of 4 fit a linear drop: (6 - 4) / (6 - 2) = 0.5, and
		// 10 × 0.5 = 5 damage.
		DamageMessage splash = new DamageMessage(DamageMessage.DamageType.kExplosionSplashDamage, 10, crate.transform.position + new Vector3(4, 0, 0), 2, 6);
		Assert.Equal(0.5f, splash.CalculatePercentage(crate), 3);
		Assert.Equal(5f, splash.CalculateDamage(crate), 3);
		DamageMessage bullet = new DamageMessage(DamageMessage.DamageType.kBulletNoForce, 200, crate.transform.position + new Vector3(40, 0, 0), 2, 2);
		// At 9 units the crate lies beyond the outer radius 6, so the splash gives nothing.
		Assert.Equal(0f, new DamageMessage(DamageMessage.DamageType.kExplosionSplashDamage, 1, crate.transform.position + new Vector3(9, 0, 0), 2, 6).CalculatePercentage(crate));
		// The 200-point bullet counts in full although it starts 40 units away, and the second one
		// below leaves the hit points at -100, so a dead receiver takes no more damage.
		crate.ApplyDamage(bullet);
		Assert.Equal(-100f, crate.m_HitPoints);
		Assert.Equal(Vector3.zero, crate.rigidbody.velocity);
		crate.ApplyDamage(bullet);
		Assert.Equal(-100f, crate.m_HitPoints);
	}

	[Fact]
	public void TheWalkerWalksJumpsAndIsFollowed()
	{
		Run run = new Run("demo");
		// Holding the axis at 1 for 15 frames moves the walker past x 2 with drag 20, and the
		// camera ends on the walker's exact position.
		run.Do("axis Horizontal 1", "frames 15");
		Transform walker = GameObject.Find("/Walker").transform;
		Assert.True(walker.position.x > 2);
		Assert.Equal(20f, walker.gameObject.rigidbody.drag);
		Assert.Equal(walker.position, GameObject.Find("/WalkerCamera").transform.position);
		run.Do("axis Horizontal 0", "frames 1");
		Assert.Equal(50f, walker.gameObject.rigidbody.drag);
		// Jumping sets the vertical velocity to 8 at once, and five frames after release the drag
		// is 0.
		run.Do("hold Jump");
		Assert.Equal(8f, walker.gameObject.rigidbody.velocity.y);
		run.Do("release Jump", "frames 5");
		Assert.Equal(0f, walker.gameObject.rigidbody.drag);
	}

	[Fact]
	public void ChildrenCombineIntoOneMeshPerMaterial()
	{
		Run run = new Run("demo");
		Mesh one = run.Get<MeshFilter>("/CombinedOne").sharedMesh;
		// Two eight-vertex parts give 16 vertices and 24 triangles, 12 per part.
		Assert.Equal(16, one.vertices.Length);
		Assert.Equal(24, one.triangles.Length / 3);
		Assert.Equal(2.5f, one.bounds.max.x, 3);
		// Index 36 starts triangle 12, the first of the second part, and reads 8 because that
		// part's indices are shifted past the first part's 8 vertices.
		Assert.Equal(8, one.triangles[36]);
		Assert.False(run.Get<Renderer>("/CombinedOne/PartA").enabled);
		Assert.Equal("grey", run.Get<Renderer>("/CombinedOne").sharedMaterial.name);
		Transform many = GameObject.Find("/CombinedMany").transform;
		Assert.Equal(5, many.childCount);
		// Children 3 and 4 hold the two combined meshes in no fixed order, so the red one is
		// picked by material name.
		Transform red = many.GetChild(3).renderer.sharedMaterial.name == "red" ? many.GetChild(3) : many.GetChild(4);
		Assert.Equal("Combined mesh", red.name);
		Assert.Equal(16, ((MeshFilter)red.GetComponent(typeof(MeshFilter))).sharedMesh.vertices.Length);
		Assert.Equal(8, ((MeshFilter)(red == many.GetChild(3) ? many.GetChild(4) : many.GetChild(3)).GetComponent(typeof(MeshFilter))).sharedMesh.vertices.Length);
	}

	[Fact]
	public void TheBlurDrawsFourTapQuadsOrTurnsItselfOff()
	{
		Run run = new Run("demo");
		// GL.calls keeps growing across frames and facts, so it is emptied to count only the next
		// frame's calls.
		GL.calls.Clear();
		run.Do("frames 1");
		Assert.Contains("begin 7", GL.calls);
		// One quad of 4 vertices, each with four texcoords, gives 16 texcoord calls.
		Assert.Equal(16, GL.calls.FindAll(c => c.StartsWith("texcoord")).Count);
		Assert.Equal(4, GL.calls.FindAll(c => c.StartsWith("vertex")).Count);
		FieldInfo shared = typeof(ShadowBlurEffect).GetField("m_Material", BindingFlags.NonPublic | BindingFlags.Static);
		// A shader with an empty body is put in the shared material slot, so the new blur turns
		// itself off on its next frame.
		shared.SetValue(null, new Material("Shader \"none\" {}"));
		ShadowBlurEffect blur = (ShadowBlurEffect)new GameObject("Blur").AddComponent(typeof(ShadowBlurEffect));
		run.Do("frames 1");
		Assert.False(blur.enabled);
		// The shared field is set back to null so the test material does not stay in it.
		shared.SetValue(null, null);
	}

	[Fact]
	public void HtmlLinksAlternateBetweenHandlers()
	{
		Run run = new Run("demo");
		string first = run.Do("show");
		Assert.Contains(">Clicky URLHandler</a>", first);
		// Each click moves the link to the other handler: Clicky, then Clicky2, then Clicky again.
		Assert.Contains("[Log] URL:test", run.Do("link Clicky"));
		Assert.Contains(">Clicky2 URLHandler</a>", run.Do("show"));
		Assert.Contains("[Log] URL2:test", run.Do("link Clicky2"));
		Assert.Contains(">Clicky URLHandler</a>", run.Do("show"));
		int before = run.Get<HTMLStressTester>("/HTMLStressTester").c;
		// The counter grows by one per frame, and the page shown afterwards holds before + 2, one
		// frame behind it.
		run.Do("frames 3");
		Assert.Equal(before + 3, run.Get<HTMLStressTester>("/HTMLStressTester").c);
		Assert.Contains("=" + (before + 2) + "&lt;<br>", run.Do("show"));
	}

	[Fact]
	public void TheHouseEditorPlacesPacksAndRemovesHouses()
	{
		Run run = new Run("demo");
		HouseBillboarder houses = run.Get<HouseBillboarder>("/Houses");
		// Selecting -1 on the new target leaves a single house at (1, 0.8, 1).
		run.Do("send /HouseEditor SetTarget /Houses", "send /HouseEditor OnSelectHouse -1");
		Assert.Single(houses.types);
		Assert.Equal(new Vector3(1, 0.8f, 1), houses.positions[0]);
		run.Do("send /HouseEditor OnChangeHouse 21", "send /HouseEditor OnRotateHouse -1");
		// The packed value holds the type times 4 plus 3: 23 = 5 × 4 + 3, so GetType gives 5.
		Assert.Equal(5 * 4 + 3, houses.types[0]);
		Assert.Equal(5, houses.GetType(0));
		run.Do("send /HouseEditor OnAddHouse", "send /HouseEditor OnRemoveHouse");
		Assert.Single(houses.types);
		// With the selected last house gone, a gizmo redraw works on the one left.
		Assert.DoesNotContain("Exception", run.Do("send /HouseEditor OnDrawGizmosSelected"));
		Assert.Equal(1, houses.particleEmitter.particleCount);
		// The packed value picks the particle's band: 23 of 16 one-wide bands, in its middle.
		Assert.Equal(16 - 23 - 0.5f, houses.particleEmitter.particles[0].energy);
		// Removing the only house left keeps it, so the target never runs empty.
		run.Do("send /HouseEditor OnRemoveHouse");
		Assert.Single(houses.types);
		// A selection made on a target with more houses falls back to the first house of the next.
		HouseBillboarder other = (HouseBillboarder)((GameObject)Object.Instantiate(houses.gameObject)).GetComponent(typeof(HouseBillboarder));
		other.types = new int[] { 4 };
		other.positions = new Vector3[] { Vector3.zero };
		run.Do("send /HouseEditor OnAddHouse");
		Assert.DoesNotContain("Exception", run.Do("send /HouseEditor SetTarget /Houses(Clone)"));
		// The other target's only house is packed as 4 = 1 × 4 + 0, so the editor's type falls
		// back to 1.
		Assert.Equal(1, run.Get<HouseBillboardEditor>("/HouseEditor").houseType);
	}

	[Fact]
	public void SmallScripts()
	{
		Run run = new Run("demo");
		Assert.Contains("[Log] asdf", string.Join("\n", Debug.lines));
		Transform drag = GameObject.Find("/DragMe").transform;
		// A drag from screen (512, 384) to (614, 461) moves DragMe to about (0.6, 0.6).
		run.Do("mouse 512 384", "down", "mouse 614 461", "up");
		Assert.Equal(0.6f, drag.position.x, 3);
		Assert.Equal(0.6f, drag.position.y, 2);
		Assert.Equal(29, run.Get<CPUThrottle>("/Throttle").timeLeft);
		float v = 0;
		Assert.Equal(3f, GUIFader.Fade(ref v, 3));
		Assert.Equal(3f, v);
		ResponseCurve curve = new ResponseCurve { val0 = 0, val1 = 1, val2 = 3, val3 = 3, val4 = 10 };
		// With five values spread over 0 to 1, 0.375 lies halfway between val1 1 and val2 3,
		// giving 2.
		Assert.Equal(2f, curve.Get(0.375f));
		// Inputs below 0 or above 1 give val0 and val4.
		Assert.Equal(0f, curve.Get(-1));
		Assert.Equal(10f, curve.Get(2));
		// 0.875 lies halfway between val3 3 and val4 10, giving 6.5.
		Assert.Equal(6.5f, curve.Get(0.875f));
	}
}
