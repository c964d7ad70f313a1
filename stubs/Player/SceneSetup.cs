// The player's scene setups beyond blanks: one public static method to a scene, named after it, taking the scene's GameObject.
// It runs after the blank placeholders are made and before Awake.
namespace Player
{
	public static class SceneSetup
	{
	}
}
