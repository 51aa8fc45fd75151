using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The battle's info panels: the selected unit, a unit's description, the planned attack, the
/// versus preview and the chosen skill. Each panel is a GameObject with a CanvasGroup that fades
/// in (activated first) and fades out (deactivated at the end).
/// </summary>
public class InfoCanvasScript : MonoBehaviour
{
	public static InfoCanvasScript CurrentInfoCanvas;
	/// <summary>
	/// The unit whose description is shown; null while the description panel is hidden.
	/// </summary>
	public CharacterBase characterBase;
	public float FadeTime = 0.2f;

	[Header("Selected character")]
	public GameObject CharInfoPanel;
	public Image CharPortrait;
	public TextMeshProUGUI CharNameText;
	public TextMeshProUGUI CharHPText;
	public TextMeshProUGUI CharLevelText;
	public TextMeshProUGUI CharClassText;

	[Header("Character description")]
	public GameObject CharDesPanel;
	public TextMeshProUGUI DesNameText;
	public TextMeshProUGUI DesHPText;
	public TextMeshProUGUI DesLevelText;
	public TextMeshProUGUI DesClassText;
	public TextMeshProUGUI DesStatsText;

	[Header("Act")]
	public GameObject ActPanel;
	public TextMeshProUGUI ActTypeText;
	public TextMeshProUGUI ActDamageText;
	public TextMeshProUGUI ActRangeText;

	[Header("Versus")]
	public GameObject VSPanel;
	public TextMeshProUGUI AttackerNameText;
	public TextMeshProUGUI AttackerHPText;
	/// <summary>
	/// The target's half of the versus panel; hidden when the attack has no unit target (Frost on
	/// a tile).
	/// </summary>
	public GameObject TargetContainer;
	public TextMeshProUGUI TargetNameText;
	public TextMeshProUGUI TargetHPText;
	public TextMeshProUGUI DamageText;
	public TextMeshProUGUI HitChanceText;

	[Header("Skill")]
	public GameObject SkillInfoPanel;
	public Image SkillIcon;
	public TextMeshProUGUI SkillNameText;
	public TextMeshProUGUI SkillInfoText;
	public TextMeshProUGUI SkillCoolDownText;

	/// <summary>
	/// The unit shown in CharInfoPanel, kept so its HP stays current during other turns.
	/// </summary>
	CharacterBase SelectedCharacter;
	readonly Dictionary<GameObject, IEnumerator> Fades = new Dictionary<GameObject, IEnumerator>();

	void Awake()
	{
		CurrentInfoCanvas = this;
	}

	void Update()
	{
		if (SelectedCharacter != null && CharInfoPanel.activeInHierarchy)
		{
			CharHPText.text = HPString(SelectedCharacter);
		}
		if (characterBase != null && CharDesPanel.activeInHierarchy)
		{
			DesHPText.text = HPString(characterBase);
		}
	}

	/// <summary>
	/// Shows the description of a unit: its card plus its stats.
	/// </summary>
	public void CharDesFadeIn(CharacterBase cb)
	{
		characterBase = cb;
		CharacterStats stats = cb.characterStats;
		DesNameText.text = UnitName(cb);
		DesHPText.text = HPString(cb);
		DesLevelText.text = "Lv " + stats.SOC.Level;
		DesClassText.text = cb.characterType.ToString();
		DesStatsText.text = "Power " + (int)stats.Power + "\nDefence " + (int)stats.Defence + "\nSpirit " + (int)stats.Spirit
			+ "\nIntelligence " + (int)stats.Intelligence + "\nMove " + stats.MovingRange;
		FadePanel(CharDesPanel, true);
	}

	public void CharDesFadeOut()
	{
		characterBase = null;
		FadePanel(CharDesPanel, false);
	}

	/// <summary>
	/// Shows the attack the unit is about to plan: magic uses the magic damage and distance,
	/// physical the physical ones. A new plan replaces the versus preview.
	/// </summary>
	public void SelectedActFadein(CharacterBase cb, bool isMagic)
	{
		CharacterStats stats = cb.characterStats;
		ActTypeText.text = isMagic ? "MAGIC" : "PHYSICAL";
		ActDamageText.text = "Damage " + (int)(isMagic ? stats.MagicDamageHealing : stats.PhysicalDamage);
		ActRangeText.text = "Range " + (isMagic ? stats.MagicDistance : stats.PhysicalAttackRange);
		FadePanel(VSPanel, false);
		FadePanel(ActPanel, true);
	}

	/// <summary>
	/// Shows the unit whose turn it is.
	/// </summary>
	public void SelectedCharFadein(CharacterBase cb)
	{
		SelectedCharacter = cb;
		CharPortrait.sprite = cb.CharImage;
		CharNameText.text = UnitName(cb);
		CharHPText.text = HPString(cb);
		CharLevelText.text = "Lv " + cb.characterStats.SOC.Level;
		CharClassText.text = cb.characterType.ToString();
		FadePanel(CharInfoPanel, true);
	}

	/// <summary>
	/// Shows the preview of an attack: both units, the expected damage (already formatted by the
	/// caller, e.g. "-34" or "N/D") and the chance to hit. Target is null for an attack on a tile.
	/// </summary>
	public void SelectedVSFadein(CharacterBase attacker, CharacterBase target, string damage, int hitChance)
	{
		AttackerNameText.text = UnitName(attacker);
		AttackerHPText.text = HPString(attacker);
		TargetContainer.SetActive(target != null);
		if (target != null)
		{
			TargetNameText.text = UnitName(target);
			TargetHPText.text = HPString(target);
		}
		DamageText.text = damage;
		HitChanceText.text = hitChance + "%";
		FadePanel(ActPanel, false);
		FadePanel(VSPanel, true);
	}

	/// <summary>
	/// Shows a skill's name, description and cooldown from SkillContainer's list; First throws
	/// when the list has no entry for it, as in ActionMenuScript.
	/// </summary>
	public void SkillInfoFadeIn(SkillsType skill)
	{
		SkillClass skillClass = SkillContainer.Instance.ListOfSkills.Where(r => r.SkillName == skill.ToString()).First();
		SkillIcon.sprite = SkillIconsListClass.Instance.GetIconFromSkillType(skill);
		SkillNameText.text = skillClass.SkillName;
		SkillInfoText.text = skillClass.SkillInfo;
		SkillCoolDownText.text = "Cooldown " + skillClass.SkillCoolDown;
		FadePanel(ActPanel, false);
		FadePanel(VSPanel, false);
		FadePanel(SkillInfoPanel, true);
	}

	/// <summary>
	/// Clears the action info: the skill panel and with it the attack and versus panels, which
	/// nothing else fades out (Move, Act and the end of the turn call only this).
	/// </summary>
	public void SkillInfoFadeOut()
	{
		FadePanel(SkillInfoPanel, false);
		FadePanel(ActPanel, false);
		FadePanel(VSPanel, false);
	}

	/// <summary>
	/// Starts a panel's fade, stopping the one it may still be running.
	/// </summary>
	private void FadePanel(GameObject panel, bool fadeIn)
	{
		if (Fades.ContainsKey(panel))
		{
			StopCoroutine(Fades[panel]);
		}
		if (fadeIn)
		{
			panel.SetActive(true);
		}
		Fades[panel] = Fade(panel, fadeIn);
		StartCoroutine(Fades[panel]);
	}

	private IEnumerator Fade(GameObject panel, bool fadeIn)
	{
		CanvasGroup group = panel.GetComponent<CanvasGroup>();
		float target = fadeIn ? 1 : 0;
		while (group.alpha != target)
		{
			group.alpha = Mathf.MoveTowards(group.alpha, target, Time.deltaTime / FadeTime);
			yield return null;
		}
		if (!fadeIn)
		{
			panel.SetActive(false);
		}
	}

	/// <summary>
	/// Current and maximum HP; HP is rounded up so a living unit never shows 0.
	/// </summary>
	private static string HPString(CharacterBase cb)
	{
		return Mathf.CeilToInt(cb.characterStats.HP) + "/" + Mathf.CeilToInt(cb.characterStats.BaseHP);
	}

	/// <summary>
	/// Vessels go by their class, monsters by their breed.
	/// </summary>
	private static string UnitName(CharacterBase cb)
	{
		return cb.Breed == CharacterBreed.Vessel || cb.Breed == CharacterBreed.EvilVessel ? cb.characterType.ToString() : cb.Breed.ToString();
	}
}
