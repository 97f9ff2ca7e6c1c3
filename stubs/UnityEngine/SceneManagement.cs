// Stand-in for the UnityEngine.SceneManagement namespace: the scripts only name it in a using.
namespace UnityEngine.SceneManagement
{
    internal static class SceneManagementNamespace { }
}
