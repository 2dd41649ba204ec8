/*
 * Saves and restores an object's state through an ArrayList.
 */
using UnityEngine;
using System.Collections;

public interface IStorable
{
	void SetArrayList(ArrayList a);
	ArrayList GetArrayList();
}
