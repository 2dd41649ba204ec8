using UnityEngine;

/// <summary>
/// Used to edit a set of house particles in the editor.
/// Holds mouse state and transmits calls to the target HouseBillboarder.
/// </summary>
[AddComponentMenu("Strategic/HouseBillboardEditor")]
public class HouseBillboardEditor : MonoBehaviour {

	/// <summary>
	/// Selected house : Which house on the target is currently selected. Defaults to the first one.
	/// </summary>

	static int selectedHouse = 0;

	public int houseType = 0;
	public int houseRotation = 0;

	private HouseBillboarder target;
	public bool snapToGround = true;

	void SetTarget(GameObject go) {
		target = go.GetComponent(typeof(HouseBillboarder)) as HouseBillboarder;
		// Guarantees at least one house so the selection below has something to read.
		if (target.types.Length == 0) {
			OnAddHouse();
		}
		// A selection made on a target with more houses falls back to the first one.
		if (selectedHouse >= target.types.Length) selectedHouse = 0;
		UpdatePosition();
		houseType = target.GetType(selectedHouse);
		houseRotation = target.GetRotation(selectedHouse);
	}
	
	void OnAddHouse() {
		// Added at the origin first so PlaceHouse can then snap it to the ground at the editor's
		// position.
		int newHouse = target.AddHouse(houseType,houseRotation,Vector3.zero);
		PlaceHouse(newHouse,transform.position);
		selectedHouse = target.types.Length-1;
		UpdatePosition();
		target.BuildParticles();		
	}
	void OnSelectHouse(int delta) {
		selectedHouse += delta;
		// Wraps both ways, so stepping past either end cycles round the list.
		if (selectedHouse < 0) selectedHouse = target.types.Length-1;
		if (selectedHouse >= target.types.Length) selectedHouse = 0;
		houseType = target.GetType(selectedHouse);
		houseRotation = target.GetRotation(selectedHouse);
		UpdatePosition();
	}
	void OnChangeHouse(int delta) {
		houseType += delta;
		
		// Wraps the type into 0 to houseTypeCount-1 before it is packed.
		while (houseType >= target.houseTypeCount)
			houseType -= target.houseTypeCount;
		while (houseType < 0)
			houseType += target.houseTypeCount;

		target.SetType(selectedHouse,houseType);
		target.BuildParticles();
	}
	void OnRotateHouse(int delta) {
		houseRotation += delta;
		
		while (houseRotation >= target.houseRotationCount)
			houseRotation -= target.houseRotationCount;
		while (houseRotation < 0)
			houseRotation += target.houseRotationCount;

		target.SetRotation(selectedHouse,houseRotation);
		target.BuildParticles();
	}

	public void PlaceHouse(int house, Vector3 worldPos) {
		if (snapToGround) {
			Vector3 pos = worldPos;
			RaycastHit hit = new RaycastHit();
			Vector3 up = new Vector3(0, 100, 0);
			// Casts down from 100 units above, so ground higher than that is missed and the
			// position is used unsnapped.
			if (Physics.Raycast(pos+up,Vector3.down,out hit) == true) {
				Vector3 hitPos = hit.point;

			
				// Lifts the house by 40% of the maximum particle size so the billboard sits on the
				// surface instead of sinking into it.
				Vector3 heightOffset = new Vector3(0, target.particleEmitter.maxSize * 0.4f, 0);

				worldPos = hitPos + heightOffset;
			}
			
		}
		target.SetPosition(house,worldPos);
		target.BuildParticles();
	}

	void UpdatePosition() {
		// position house editor at the location of the house, causing the editor to be shown.
		transform.position = target.GetPosition(selectedHouse);
	}
	
	void OnTransformChanged() {
		if (target == null)
			return;
		PlaceHouse(selectedHouse, transform.position);
		target.BuildParticles();
		UpdatePosition();
	}
	
	void OnDrawGizmos() {
	
	}
	void OnDrawGizmosSelected() {
		// Runs every gizmo redraw while selected, so dragging the editor moves the selected house
		// live.
		OnTransformChanged();
	}

	void OnRemoveHouse() {
		// Never removes the last house; the editor relies on at least one existing.
		if (target.types.Length == 1)
			return;
		target.RemoveHouse(selectedHouse);
		// The last house removed, the selection moves to the new last one; the editor moves to the
		// selected house.
		if (selectedHouse >= target.types.Length) selectedHouse = target.types.Length-1;
		UpdatePosition();
		target.BuildParticles();
	}
}
