using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Smooths look input: the average of the deltas of the last `timeAverage` seconds, scaled by
/// MouseSensitivity.
/// </summary>
[System.Serializable]
public class MouseSmoother2 {
	public Vector2 MouseSensitivity = Vector2.one;
	public float timeAverage = 0.1f;

	// x, y: the delta; z: its frame time. Newest last.
	private List<Vector3> samples = new List<Vector3>();

	public void Reset() {
		samples.Clear();
	}

	public Vector2 UpdateMouseLook(Vector2 delta, float deltaTime) {
		samples.Add(new Vector3(delta.x, delta.y, deltaTime));
		Vector2 sum = Vector2.zero;
		float time = 0;
		int n = 0;
		for (int i = samples.Count - 1; i >= 0; i--) {
			// The newest sample always counts; older ones while within the time window.
			if (n > 0 && time >= timeAverage) {
				samples.RemoveRange(0, i + 1);
				break;
			}
			sum += (Vector2)samples[i];
			time += samples[i].z;
			n++;
		}
		return new Vector2(sum.x / n * MouseSensitivity.x, sum.y / n * MouseSensitivity.y);
	}
}
