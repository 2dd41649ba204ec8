/*
 * Clicking this object starts the bound action's Execute coroutine by name on the action's own
 * component; on start, its GUIText shows the action's humanName.
 */
using UnityEngine;

[AddComponentMenu("Strategic/Faction Actions/Execute Action")]
public class ExecuteAction : MonoBehaviour
{
	public FactionAction action;

	void OnMouseDown()
	{
        action.StartCoroutine("Execute");
	}

	void Start()
	{
        guiText.text = action.humanName ;
	}
}
