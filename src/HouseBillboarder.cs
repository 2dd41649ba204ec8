using UnityEngine;

/// <summary>
/// Simple script to display multiple lines of house shapes as particles in the world.
/// Each particle then holds its current X frame and its position.
/// 
/// I.e. the shader holds a number of house frames. The script holds a list of houses,
/// where each item contains "frame" and "world position". We can then use 1 particle emitter
/// to spit out many particles, at their correct positions, and set the correct frame.
/// </summary>
[AddComponentMenu("Strategic/HouseBillboarder")]
public class HouseBillboarder : MonoBehaviour {

	
	/// <summary>
	/// The list of houses.
	/// </summary>
	public int[] types;
	/// <summary>
	/// Parallel to types: entry i of both arrays describes one house, so every add or remove
	/// resizes both together.
	/// </summary>
	public Vector3[] positions;

	protected bool m_Built = false;


	public int houseTypeCount {
		get { return 16; }
	}
	public int houseRotationCount {
		get { return 4; }
	}
	
	/// <summary>
	/// Each entry packs the house type above the low two bits and the rotation in the low two bits;
	/// type 5 with rotation 3 is stored as 23.
	/// </summary>
	public int GetType(int index) {
		return types[index] >> 2;
	}
	public void SetType(int index, int value) {
		// Keeps the rotation bits and replaces the rest, so value must be non-negative to stay
		// clear of them.
		types[index] = (types[index] & 0x3) | (value << 2);
	}
	public int GetRotation(int index) {
		return types[index] & 0x3;
	}
	public void SetRotation(int index, int value) {
		// The 0x3C mask keeps only bits 2 to 5, so types 0 to 15 survive a rotation change; value
		// must be 0 to 3 or it spills into the type bits.
		types[index] = (types[index] & 0x3C) | (value << 0);
	}

	public void RemoveHouse(int position) {
		// Fails when the array is empty or position is out of range; the later entries shift down
		// by one, so indices above position change.
		Vector3[] newPos = System.Array.CreateInstance(typeof(Vector3), positions.Length-1) as Vector3[];
		int[] newTypes = System.Array.CreateInstance(typeof(int), types.Length - 1) as int[];
		for (int i = 0; i < position; i++) {
			newPos[i] = positions[i];
			newTypes[i] = types[i];
		}
		for (int i = position; i < newPos.Length; i++) {
			newPos[i] = positions[i+1];
			newTypes[i] = types[i+1];
		}
		positions = newPos;
		types = newTypes;
	}
	
	/// <summary>
	/// Returns the new house's index, always the last slot.
	/// </summary>
	public int AddHouse(int type, int rotation, Vector3 position) {
		Vector3[] newPos = System.Array.CreateInstance(typeof(Vector3), positions.Length+1) as Vector3[];
		positions.CopyTo(newPos,0);
		positions = newPos;
		positions[positions.Length-1] = position;

		int[] newTypes = System.Array.CreateInstance(typeof(int), types.Length + 1) as int[];
		types.CopyTo(newTypes,0);
		types = newTypes;
		types[types.Length-1] = rotation + (type<<2);
		return types.Length-1;
	}
		/// <summary>
		/// Emits one particle per house at its position.
		/// The particle's lifetime selects the frame that is shown.
		/// </summary>
		[ContextMenu("Rebuild")]
		public virtual void BuildParticles(){

			particleEmitter.ClearParticles();

			ParticleRenderer pr = GetComponent(typeof(ParticleRenderer)) as ParticleRenderer;
			// Maximum lifetime is split into uvAnimationYTile squared equal bands, one per frame;
			// with maxEnergy 16 and 4 tiles each band is 1.
			float perFloorHeight = particleEmitter.maxEnergy / ( pr.uvAnimationYTile * pr.uvAnimationYTile) ;

			for (int i = 0; i < types.Length; i++) {
				// The whole packed value (type and rotation) picks the band, and the half-band
				// offset lands in its middle; packed value 5 with band 1 and maxEnergy 16 gives
				// 10.5.
				float lifespan = particleEmitter.maxEnergy - (types[i] * perFloorHeight) - perFloorHeight*0.5f;					
				particleEmitter.Emit(positions[i], Vector3.zero, particleEmitter.minSize, lifespan, new Color(1, 1, 1, 1));
			}

			m_Built = true;
		}

		/// <summary>
		/// Get the world space position for the given house.
		/// (Take local space, and multiply position with transformation matrix.)
		/// </summary>
		/// <returns>
		/// The position.
		/// </returns>
		public Vector3 GetPosition(int index) {
			// Positions are stored in this object's local space, so moving the billboarder moves
			// all houses.
			return transform.TransformPoint(positions[index]);
		}
		
		public void SetPosition(int index, Vector3 pos) {			
			positions[index] = transform.InverseTransformPoint(pos);
		}

		void Start() {
			if (!m_Built) {
				BuildParticles();
			}
		}

		void OnDrawGizmos() {
			// Builds in the editor before Start has run, so houses show without entering play
			// mode.
			if (m_Built == false && enabled == true) {
				BuildParticles();
			}
		}

}
