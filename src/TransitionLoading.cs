using UnityEngine;

/// <summary>
/// Loads the scene stored by MenuManager.LoadSceneWithTransition when the transition ends.
/// </summary>
public class TransitionLoading : MonoBehaviour {
	public void LoadStoredScene() {
		Application.LoadLevel(GlobalVariables.sceneToLoad);
	}
}
