// Stand-in for namespaces that the game's scripts import but take nothing from:
// UnityEngine.SceneManagement, UnityEngine.EventSystems, UnityEngine.UI.Extensions (Unity and
// its UI extensions), DarkTonic.MasterAudio (Master Audio) and Pathfinding (A* Pathfinding).
// This is a stand-in: a namespace exists for "using" only when it holds a type, so each holds
// one empty internal placeholder class and nothing else.

namespace UnityEngine.SceneManagement
{
	// Placeholder so that the namespace exists; the scripts use nothing from it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.EventSystems
{
	// Placeholder so that the namespace exists; the scripts use nothing from it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.UI.Extensions
{
	// Placeholder so that the namespace exists; the scripts use nothing from it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace DarkTonic.MasterAudio
{
	// Placeholder so that the namespace exists; the scripts use nothing from it.
	internal static class NamespacePlaceholder
	{
	}
}

namespace Pathfinding
{
	// Placeholder so that the namespace exists; the scripts use nothing from it.
	internal static class NamespacePlaceholder
	{
	}
}
