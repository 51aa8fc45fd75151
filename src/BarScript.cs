using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A unit's life bar: a filled Image whose fill is the unit's share of HP.
/// </summary>
public class BarScript : MonoBehaviour
{
	public Image Fill;

	/// <summary>
	/// Value goes from 0 (empty) to 1 (full).
	/// </summary>
	public void SetFill(float value)
	{
		Fill.fillAmount = Mathf.Clamp01(value);
	}
}
