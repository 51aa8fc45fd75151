using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the turn queue: either a unit (its portrait, name and side colour) or an event
/// (its icon, with the unit that caused it when there is one, e.g. a Frost; none for a shard).
/// </summary>
public class QueueElementScript : MonoBehaviour
{
	public Image Portrait;
	public Image EventIcon;
	/// <summary>
	/// Tinted green for the player's units and red for enemies, as their outlines are.
	/// </summary>
	public Image SideFrame;
	public TextMeshProUGUI NameText;
	public Color EventColor = Color.white;

	/// <summary>
	/// The unit shown, or the unit that caused the event (null for an event of its own).
	/// </summary>
	public CharacterBase Character;
	/// <summary>
	/// The event's icon; null when the slot shows a unit's turn.
	/// </summary>
	public Sprite Icon;
	public bool IsEvent;

	public void SetNewChar(CharacterBase cb)
	{
		Character = cb;
		Icon = null;
		IsEvent = false;

		ShowCharacter(cb);
		EventIcon.gameObject.SetActive(false);
	}

	public void SetEvent(CharacterBase cb, Sprite icon)
	{
		Character = cb;
		Icon = icon;
		IsEvent = true;

		if (cb != null)
		{
			ShowCharacter(cb);
		}
		else
		{
			Portrait.gameObject.SetActive(false);
			SideFrame.color = EventColor;
			NameText.text = string.Empty;
		}
		EventIcon.gameObject.SetActive(true);
		EventIcon.sprite = icon;
	}

	private void ShowCharacter(CharacterBase cb)
	{
		Portrait.gameObject.SetActive(true);
		Portrait.sprite = cb.CharImage;
		SideFrame.color = cb.PlayerType == Players.enemy ? Color.red : Color.green;
		NameText.text = UnitName(cb);
	}

	/// <summary>
	/// Vessels go by their class, monsters by their breed.
	/// </summary>
	private static string UnitName(CharacterBase cb)
	{
		return cb.Breed == CharacterBreed.Vessel || cb.Breed == CharacterBreed.EvilVessel ? cb.characterType.ToString() : cb.Breed.ToString();
	}
}
