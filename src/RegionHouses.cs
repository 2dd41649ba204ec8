/*
 * Gives each house slot a random type from 1 to 4, since the int Random.Range excludes 5. It emits
 * one particle for each slot up to population times the slot count.
 */
using UnityEngine;

[AddComponentMenu("Strategic/RegionHouses")]
public class RegionHouses : MonoBehaviour {
	
	HouseBillboarder hb;
	public float population = 0;

	void Start () {
		hb = GetComponent(typeof(HouseBillboarder)) as HouseBillboarder;
						
		
		for (int i = 0; i < hb.types.Length; ++i) {
			hb.SetType(i, Random.Range(1,5));
		}
	}

	public void BuildParticles() {	
		if (hb == null) {
			Start();
		}
			
		particleEmitter.ClearParticles();
		ParticleRenderer pr = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
		

		// Each type gets its own energy band. With maxEnergy 16 and 2 tiles, maxE is 4, so type 1
		// gets 16 - 4 - 2 = 10.
		float maxE = particleEmitter.maxEnergy / (pr.uvAnimationYTile * pr.uvAnimationYTile); 
		// A population from 0 to 1 keeps i inside the slot arrays; 0.5 of 10 slots emits 5
		// particles.
		int toEmit = (int) (population * hb.types.Length);
		
		for (int i = 0; i < toEmit; ++i) {
			float e = particleEmitter.maxEnergy - hb.types[i] * maxE - maxE * 0.5f;
			particleEmitter.Emit(hb.positions[i], Vector3.zero, particleEmitter.minSize, e, new Color(1.0f, 1.0f, 1.0f, 1.0f));
		}	
	}
}
