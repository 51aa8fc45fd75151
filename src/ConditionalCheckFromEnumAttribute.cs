using System;
using UnityEngine;

/// <summary>
/// Inspector hint: the field is shown only while the enum field named EnumField holds Value
/// (written as the enum's number). It has no effect at run time.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class ConditionalCheckFromEnumAttribute : PropertyAttribute
{
	public string EnumField;
	public string Value;

	public ConditionalCheckFromEnumAttribute(string enumField, string value)
	{
		EnumField = enumField;
		Value = value;
	}
}
