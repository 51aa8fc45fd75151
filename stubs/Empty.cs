// Stand-ins for namespaces the game's scripts import but whose types they never use: BestHTTP (Best HTTP asset),
// Facebook.Unity (Facebook SDK), Dreamteck.Splines.Primitives (Dreamteck Splines asset), UnityEngine.Playables and
// UnityEngine.Networking (Unity). Written for this project; a namespace exists only when it holds a type, so each has
// one internal placeholder class that is not part of the original library.
namespace BestHTTP
{
	/// <summary>Placeholder so that the namespace exists.</summary>
	internal static class NamespacePlaceholder
	{
	}
}

namespace Facebook.Unity
{
	/// <summary>Placeholder so that the namespace exists.</summary>
	internal static class NamespacePlaceholder
	{
	}
}

namespace Dreamteck.Splines.Primitives
{
	/// <summary>Placeholder so that the namespace exists.</summary>
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Playables
{
	/// <summary>Placeholder so that the namespace exists.</summary>
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Networking
{
	/// <summary>Placeholder so that the namespace exists.</summary>
	internal static class NamespacePlaceholder
	{
	}
}
