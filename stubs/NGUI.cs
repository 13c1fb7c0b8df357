// Stand-in for NGUI, the UI kit: widgets that hold what the scripts set; nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = "";
}

public class UISprite : MonoBehaviour
{
	public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
}

public class UISlider : MonoBehaviour
{
	public float value;
}

/// <summary>
/// Fades the widget's alpha in (forward) or out (reverse) over duration seconds.
/// </summary>
public class TweenAlpha : MonoBehaviour
{
	public float duration = 0.5f;
	public float value;
	float direction;

	public void PlayForward() { direction = 1.0f; }

	public void PlayReverse() { direction = -1.0f; }

	void Update()
	{
		value = Mathf.Clamp(value + direction * Time.deltaTime / duration, 0.0f, 1.0f);
	}
}
