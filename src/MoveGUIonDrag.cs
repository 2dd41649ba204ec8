/*
 * Lets the mouse drag this object in screen-fraction units: a press records the cursor's offset
 * from the position, and dragging keeps that offset.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveGUIonDrag : MonoBehaviour
{
	private Vector3 clickPos;

	private Vector3 tPos;

	public Vector3 GetMouseInScreen()
	{
		Vector3 position = Input.mousePosition;
		// Dividing by screen size gives 0..1 units; x 400 on an 800-pixel-wide screen gives 0.5.
		position.x = position.x / Screen.width;
		position.y = position.y / Screen.height;
		return position;
	}

	public void OnMouseDown()
	{
		clickPos = GetMouseInScreen();
		tPos = clickPos - transform.position;
	}

	public void OnMouseDrag()
	{
		transform.position = GetMouseInScreen() - tPos;
		MonoBehaviour.print(transform.position);
	}

	public void Main()
	{
	}
}
