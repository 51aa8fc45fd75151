// Stand-in for the namespace of the community "Unity UI Extensions" package (UnityEngine.UI.Extensions), written
// for this project. The game imports the namespace but uses none of its types, so it only has to exist.
namespace UnityEngine.UI.Extensions
{
	/// <summary>
	/// Placeholder so that the namespace exists for the game's using directives; not part of the package.
	/// </summary>
	internal static class NamespacePlaceholder
	{
	}
}
