// Stand-in for the community ConditionalHide inspector attribute (global namespace), written for this project so
// the game's scripts compile without Unity. It only affects Unity's inspector, so here it just holds its arguments.
using System;
using UnityEngine;

/// <summary>
/// Shows (or, with hideInInspector, hides) a field in the inspector depending on another field's value.
/// </summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
	/// <summary>
	/// Name of the field whose value decides.
	/// </summary>
	public string ConditionalSourceField;

	/// <summary>
	/// True to hide the field instead of only greying it out.
	/// </summary>
	public bool HideInInspector;

	public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
	{
		ConditionalSourceField = conditionalSourceField;
		HideInInspector = hideInInspector;
	}
}
