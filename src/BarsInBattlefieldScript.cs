using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One life bar of the battlefield pool. GameManagerScript activates a free one and sets its
/// Character; from then on it floats over that unit and shows its HP, and is hidden while the
/// unit is dead (a Life revival brings it back).
/// </summary>
public class BarsInBattlefieldScript : MonoBehaviour
{
	public CharacterBase Character;
	/// <summary>
	/// The bar itself (frame, fill and selection mark); popups are placed against it.
	/// </summary>
	public Transform healthBar;
	public Image HealthFill;
	/// <summary>
	/// Shown on the bar of the selected unit.
	/// </summary>
	public GameObject SelectedFrame;
	public Vector3 Offset = new Vector3(0, 2.5f, 0);

	void Start()
	{
		// Character is set right after the bar is activated, so the unit learns its bar here.
		Character.BarsInBattlefield = this;
	}

	void LateUpdate()
	{
		bool alive = Character.gameObject.activeInHierarchy && !Character.isDead;
		healthBar.gameObject.SetActive(alive);
		if (alive)
		{
			transform.position = Character.transform.position + Offset;
			// Example: HP 45 of BaseHP 60 fills three quarters.
			HealthFill.fillAmount = Character.characterStats.HP / Character.characterStats.BaseHP;
		}
	}

	/// <summary>
	/// Selecting a bar clears the mark from the other bars of the pool, so only one unit is
	/// highlighted at a time.
	/// </summary>
	public void BISelected(bool selected)
	{
		if (selected)
		{
			foreach (Transform bar in transform.parent)
			{
				if (bar != transform)
				{
					bar.GetComponent<BarsInBattlefieldScript>().SelectedFrame.SetActive(false);
				}
			}
		}
		SelectedFrame.SetActive(selected);
	}
}
