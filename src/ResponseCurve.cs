/*
 * Maps an input to a value along a piecewise linear curve through val0 to val4, placed at inputs
 * 0, 0.25, 0.5, 0.75 and 1, and clamps outside that range. For example, 0.6 falls in the third
 * segment with t = (0.6 - 0.5) * 4 = 0.4, giving Lerp(val2, val3, 0.4). A default struct returns 0
 * for every input.
 */
using UnityEngine;

public struct ResponseCurve {
	public float val0;
	public float val1;
	public float val2;
	public float val3;
	public float val4;

	public float Get(float input) {

		if(input < 0) {
			return val0;
		} else if(input < 0.25f) {
			return Mathf.Lerp(val0, val1, input*4);
		} else if(input < 0.5) {
			return Mathf.Lerp(val1, val2, (input-0.25f)*4);
		} else if(input < 0.75) {
			return Mathf.Lerp(val2, val3, (input-0.5f)*4);
		} else if(input < 1f) {
			return Mathf.Lerp(val3, val4, (input-0.75f)*4);
		} else {
			return val4;
		}
	}
}
