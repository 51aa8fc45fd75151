using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools popups: each call takes the first inactive child, activates its container, resets its
/// position and hands off the display. If every child is busy the request is dropped.
/// </summary>
public class StatsDHScriptManager : MonoBehaviour {

	public List<StatsDHScript> Children;

	public void SetWorkToChild(float Value, bool isDamage, Transform Tr)
	{
		foreach (var a in Children)
		{
			// Unlike the other methods, this checks the child itself rather than its parent
			// container for availability.
			if (!a.gameObject.activeInHierarchy)
			{
				a.transform.parent.gameObject.SetActive(true);
				// Reset before the child positions itself over the target.
				a.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				a.SetStatsDH(Value, isDamage, Tr.position);
				return;
			}
		}
	}

	public void SetMiss(Transform Tr, Vector3 HexToSpawn)
	{
		foreach (var a in Children)
		{
			var containerTr = a.transform.parent;
				if (!containerTr.gameObject.activeInHierarchy)
			{
				containerTr.gameObject.SetActive(true);
				containerTr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				a.SetMiss(HexToSpawn);
				return;
			}
		}
	}

	public void SetDodge(Transform Tr, Vector3 HexToSpawn)
	{
		foreach (var a in Children)
		{
			var containerTr = a.transform.parent;
			if (!containerTr.gameObject.activeInHierarchy)
			{
				containerTr.gameObject.gameObject.SetActive(true);
				containerTr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				a.SetDodge(HexToSpawn);
				return;
			}
		}
	}

	public void SetDefend (Transform Tr,Vector3 HexToSpawn)
	{
		foreach (var a in Children)
		{
			var containerTr = a.transform.parent;
			if (!containerTr.gameObject.activeInHierarchy)
			{
				containerTr.gameObject.gameObject.SetActive(true);
				containerTr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				a.SetDefend(HexToSpawn);
				return;
			}
		}
	}

	public void SetCriticalHit(Transform Tr, Vector3 HexToSpawn)
	{
		foreach (var a in Children)
		{
			var containerTr = a.transform.parent;
			if (!containerTr.gameObject.activeInHierarchy)
			{
				containerTr.gameObject.gameObject.SetActive(true);
				containerTr.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
				a.SetCriticalHit(HexToSpawn);
				return;
			}
		}
	}
}
