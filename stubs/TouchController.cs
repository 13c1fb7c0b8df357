// Stand-in for the touch controller (on-screen stick and buttons): it reads the axis values and button presses that the host sets.
using System.Collections.Generic;
using UnityEngine;

public class TouchController : MonoBehaviour
{
	Dictionary<string, float> axes = new Dictionary<string, float>();
	Dictionary<string, int> downFrames = new Dictionary<string, int>();
	Dictionary<string, int> upFrames = new Dictionary<string, int>();

	#region Host
	public void SetAxis(string name, float value) { axes[name] = value; }

	/// <summary>
	/// The press or release is seen in the next frame only.
	/// </summary>
	public void Press(string name) { downFrames[name] = Time.frameCount + 1; }

	public void Release(string name) { upFrames[name] = Time.frameCount + 1; }
	#endregion

	public float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0.0f; }

	public bool GetButtonDown(string name) { return downFrames.TryGetValue(name, out int f) && f == Time.frameCount; }

	public bool GetButtonUp(string name) { return upFrames.TryGetValue(name, out int f) && f == Time.frameCount; }
}
