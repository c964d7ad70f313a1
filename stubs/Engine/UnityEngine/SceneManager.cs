// Stand-in for UnityEngine.SceneManagement: scenes are loaded by the world at the end of the frame.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = EngineWorld.sceneName };
		public static void LoadScene(string sceneName) => EngineWorld.pendingScene = sceneName;
	}
}
