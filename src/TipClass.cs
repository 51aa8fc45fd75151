/*
 * Serializable record pairing a tip type and text with its prerequisite tip types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TipClass
{
	public TipsType TipType;
	public string Tip;
	public List<TipsType> Pre_requisite = new List<TipsType>();
}
