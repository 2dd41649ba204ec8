/*
 * Runs Turn.DoTurn once when the object starts, and again each time its collider is clicked.
 */
using UnityEngine;

[AddComponentMenu("Strategic/End Turn")]
public class EndTurn : MonoBehaviour
{
    void OnMouseDown()
    {
        Turn.DoTurn();
    }

    void Start()
    {
        Turn.DoTurn();
    }
}
