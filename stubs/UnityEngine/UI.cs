// Stand-in for the Unity engine's UnityEngine.UI namespace (not the real engine): the scripts only import it.
namespace UnityEngine.UI {
}
