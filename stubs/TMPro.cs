// Stand-in for TextMesh Pro's UI text (namespace TMPro: TMP_Text, TextMeshProUGUI), written for this project so
// the game's scripts run without Unity. Nothing is rendered: the component keeps its text and, through
// UnityEngine.UI.Graphic, its colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	/// <summary>
	/// Base of TextMesh Pro's text components: the string shown.
	/// </summary>
	public abstract class TMP_Text : Graphic
	{
		[SerializeField]
		protected string m_text = string.Empty;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value; }
		}
	}

	/// <summary>
	/// TextMesh Pro text on a Canvas.
	/// </summary>
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
