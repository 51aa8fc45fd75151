/*
 * Fills one floating combat popup: places it over a world position, sets its text and background
 * sprite, and deactivates its parent container after two seconds so the pool in
 * StatsDHScriptManager can reuse it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsDHScript : MonoBehaviour {

	public Image BGImage;
	public TextMeshProUGUI TextUI;
	public int H;
	public int CH;
	public RectTransform canvasRectT;
	public GameObject Container;
	public Sprite Damage;
	public Sprite Heal;
	public Sprite Miss;
	public Sprite Dodge;

	// Use this for initialization
	void Start () {
		// Scales H from a 1920-high layout with integer math: H 100 at 1080 px gives 56.
		H = H * Screen.height / 1920;
		// Container is the object deactivated by DisableParent, so this component must sit under
		// the pooled container.
		Container = transform.parent.gameObject;
	}

	public void SetStatsDH(float DHValue, bool isDamage, Vector3 TposHex)
	{
		// Fractions between 0 and 1 become 1 and between -1 and 0 become -1, so the truncating int
		// cast never shows 0; 0.4 shows 1, -0.3 shows -1, 2.7 shows 2.
		DHValue = DHValue < 1 && DHValue > 0 ? 1 : DHValue > -1 && DHValue < 0 ? -1 : DHValue;
		// Uses Camera.main screen coordinates as the anchored position.
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, TposHex);
		BGImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos;
		TextUI.text = ((int)DHValue).ToString();
		if (isDamage)
			BGImage.sprite = Damage;
		else
			BGImage.sprite = Heal;
		Invoke("DisableParent", 2f);
	}

	public void SetMiss(Vector3 TposHex)
	{
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, TposHex);
		BGImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos;
		Debug.Log(BGImage.rectTransform.anchoredPosition);
		TextUI.text = "MISS";
		BGImage.sprite = Miss;
		Invoke("DisableParent", 2f);
	}

	public void SetDodge(Vector3 TposHex)
	{
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, TposHex);
		BGImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos;
		TextUI.text = "DODGE";
		// Dodge, defend and critical popups all reuse the Miss sprite and differ only in text.
		BGImage.sprite = Miss;
		Invoke("DisableParent", 2f);
	}

	public void SetDefend(Vector3 TposHex)
	{
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, TposHex);
		BGImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos;
		TextUI.text = "DEF";
		BGImage.sprite = Miss;
		Invoke("DisableParent", 2f);
	}

	public void SetCriticalHit(Vector3 TposHex)
	{
		Vector2 pos = RectTransformUtility.WorldToScreenPoint(Camera.main, TposHex);
		BGImage.transform.parent.GetComponent<RectTransform>().anchoredPosition = pos;
		TextUI.text = "CRIT";
		BGImage.sprite = Miss;
		Invoke("DisableParent", 2f);
	}

	public void DisableParent()
	{
		Container.SetActive(false);
	}
}
