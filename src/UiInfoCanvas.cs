using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One info panel of the pool under GameManagerScript.InfoCharContainer. It floats over its
/// Target unit and shows an icon for each buff or debuff the unit is under (its SEBSList).
/// </summary>
public class UiInfoCanvas : MonoBehaviour
{
	public Transform Target;
	public Vector3 Offset = new Vector3(0, 3.5f, 0);
	/// <summary>
	/// Icon slots in order; effects beyond the slot count are not shown.
	/// </summary>
	public List<Image> EffectIcons = new List<Image>();

	void LateUpdate()
	{
		transform.position = Target.position + Offset;

		CharacterBase cb = Target.GetComponent<CharacterBase>();
		// A dead or removed unit shows no effects.
		int effects = Target.gameObject.activeInHierarchy ? cb.SEBSList.Count : 0;
		for (int i = 0; i < EffectIcons.Count; i++)
		{
			if (i < effects)
			{
				EffectIcons[i].gameObject.SetActive(true);
				EffectIcons[i].sprite = SkillIconsListClass.Instance.GetBuffDebuffIconFromSkillType(cb.SEBSList[i].SType, cb.SEBSList[i].BuffDebuff);
			}
			else
			{
				EffectIcons[i].gameObject.SetActive(false);
			}
		}
	}
}
