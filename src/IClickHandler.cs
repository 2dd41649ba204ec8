/*
 * Lets an object react when a given GameObject is clicked.
 */
using UnityEngine;

public interface IClickHandler
{
    void Click(GameObject clickedOn);
}
