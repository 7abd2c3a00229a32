using UnityEngine;

/// <summary>
/// Placed in each scene: when the ship reaches it, the next scene is generated.
/// </summary>
public class LevelGenerationHandler : MonoBehaviour {

	void OnTriggerEnter() {
		SceneGenerator.instance.generateScene(WorldProgressionManager.instance.getNextScene());
	}

	public void setLayer(int layer) {
		gameObject.layer = layer;
	}
}
