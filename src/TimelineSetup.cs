/*
 * First action of a timeline state: it stores where the state starts and which way it faces, moves
 * the object there in Apply, and in DrawGizmo sets the shared gizmo runner to that start.
 */
using UnityEngine;

public class TimelineSetup:MonoBehaviourExt{
	public Vector3 startPosition;
	public bool applyRotation;
	public bool applyPosition = true;
	public Vector3 lookDirection = Vector3.forward;

	public override string GetLabel(bool adv){
		return "Setup"+((!adv)?"":" "+startPosition.ToString());
	}
	
	public void Apply(Transform t){
		if(applyPosition){
			transform.position = startPosition;
		}
		
		if(applyRotation){
			transform.LookAt(transform.position+lookDirection);
		}
	}

	public override void DrawGizmo(ref Vector3 position, ref int stackNr){
		if(applyPosition){
			position = startPosition;
		}
		if(applyRotation){
			Color old = Gizmos.color;
			Gizmos.color = Color.magenta;
			Gizmos.DrawLine(position,position+lookDirection.normalized*3);
			Gizmos.color = old;
		}
		
		Gizmos.DrawIcon(position, "TimelineStart.png");
		// Later actions in the state stack their gizmos from zero again.
		stackNr = 0;
	}

}
