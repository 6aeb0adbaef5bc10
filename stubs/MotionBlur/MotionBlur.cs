// Stand-in for the motion-blur image effect: keeps its settings and draws nothing.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
	public int quality;
}
