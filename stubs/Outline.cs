// Stand-in for the public surface of the QuickOutline asset's Outline component (global namespace), written for
// this project so the game's scripts run without Unity. Nothing is drawn: the component holds the mode, colour and
// width the game sets on a unit.
using UnityEngine;

/// <summary>
/// Draws an outline around the renderers of its GameObject.
/// </summary>
public class Outline : MonoBehaviour
{
	/// <summary>
	/// Which parts get the outline: all of it, only the visible or only the hidden (occluded) part, or a silhouette.
	/// </summary>
	public enum Mode
	{
		OutlineAll,
		OutlineVisible,
		OutlineHidden,
		OutlineAndSilhouette,
		SilhouetteOnly
	}

	[SerializeField]
	private Mode outlineMode;

	[SerializeField]
	private Color outlineColor = Color.white;

	[SerializeField]
	private float outlineWidth = 2f;

	public Mode OutlineMode
	{
		get { return outlineMode; }
		set { outlineMode = value; }
	}

	public Color OutlineColor
	{
		get { return outlineColor; }
		set { outlineColor = value; }
	}

	public float OutlineWidth
	{
		get { return outlineWidth; }
		set { outlineWidth = value; }
	}
}
