/*
 * Declares an empty camera class with no fields or methods.
 */
using UnityEngine;
[AddComponentMenu("Strategic/Camera")]
public class StrategicCamera {
	
}
