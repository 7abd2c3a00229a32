/*
 * Keeps the booster light and particles in step with game state and the player's speed stat. Start
 * subscribes to stat and game events and then fetches the Light and ParticleSystem. Pause and
 * resume are subscribed only between game start and failure. setState switches between the cached
 * particle size and zero.
 */
using UnityEngine;

public class ShipBooster : MonoBehaviour {
	private Light boosterLight;
	private ParticleSystem particleRenderer;
	private float cachedParticleSize;

	void Start () {
		initializeListeners();
		initializeObjects ();
	}

	void initializeObjects() {
		boosterLight = GetComponent (typeof(Light)) as Light;
		particleRenderer = GetComponent (typeof(ParticleSystem)) as ParticleSystem;
	}

	void initializeListeners() {
		PlayerStat.onStatChanged += handleOnStatChanged;
		GameStateBroadcaster.gameFailure += handleGameEnded;
		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameResumed;
	}

	void handleGameResumed() {
		setState(true);
	}

	void handleGamePaused() {
		// The current particle size is saved before it is zeroed so that resuming can put it back.
		cachedParticleSize = particleRenderer.startSize;
		setState(false);
	}

	void setState(bool enabled) {
		boosterLight.enabled = enabled;
		particleRenderer.startSize = enabled? cachedParticleSize : 0;
	}

	void handleGameStarted() {
		// Pause and resume handlers are attached only for the running game, and handleGameEnded
		// removes them again on failure.
		setState(true);
		subscribeToGameEvents ();
	}

	void handleGameEnded() {
		setState(false);
		unsubscribeFromGameEvents ();
	}

	void subscribeToGameEvents() {
		GameStateBroadcaster.gamePaused += handleGamePaused;
		GameStateBroadcaster.gameResumed += handleGameResumed;
	}

	void unsubscribeFromGameEvents() {
		GameStateBroadcaster.gamePaused -= handleGamePaused;
		GameStateBroadcaster.gameResumed -= handleGameResumed;
	}
	
	void handleOnStatChanged(PlayerStat stat, PlayerStat.PlayerStatState? statState) {
		if(stat.getKey().Equals(PlayerStatKey.PLAYER_SPEED)) {
			// Particle size follows the speed fraction plus 0.1. A speed of 5 out of a maximum of
			// 10 gives 0.6.
			float newIntensity = stat.getValue() / stat.getMaximumLimit();
			readjustParticleSystem(newIntensity);
		}
	}

	void readjustParticleSystem(float intensity) {
		particleRenderer.startSize = intensity + 0.1f;
	}
}
