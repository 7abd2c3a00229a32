/*
 * Ties a particle system's playback speed to the player speed stat as a fraction of its maximum,
 * so speed 30 of 60 plays at 0.5. Pause saves the current rate and freezes playback, and resume
 * restores it. Failure unsubscribes from these events and freezes playback.
 */
using UnityEngine;

public class StarSpeedControl : MonoBehaviour {
	private ParticleSystem attachedParticleSystem;
	/// <summary>
	/// Playback rate saved at pause and reapplied on resume; it is reset to zero on start and
	/// restart.
	/// </summary>
	private float cachedVelocity;
	// Use this for initialization
	void Start () {
		this.attachedParticleSystem = GetComponent(typeof(ParticleSystem)) as ParticleSystem;

		GameStateBroadcaster.gameStarted += handleGameStarted;
		GameStateBroadcaster.gameRestarted += handleGameRestarted;
		GameStateBroadcaster.gameFailure += handleGameEnded;
	}

	private void handleGameEnded() {
		PlayerStat.onStatChanged -= handleOnStatChanged;
		unsubscribeFromInGameEvents();
		this.attachedParticleSystem.playbackSpeed = 0;
	}

	private void handleOnStatChanged (PlayerStat stat, PlayerStat.PlayerStatState? statState) {
		if(stat.getKey().Equals(PlayerStatKey.PLAYER_SPEED)) {
			attachedParticleSystem.playbackSpeed = stat.getValue()/stat.getMaximumLimit();
		}
	}

	private void handleGameStarted() {
		cachedVelocity = 0.0f;
		// Speed tracking begins only once a game starts and is removed at failure.
		PlayerStat.onStatChanged += handleOnStatChanged;
		subscribeToInGameEvents();
	}

	private void handleGameRestarted() {
		cachedVelocity = 0.0f;
	}

	private void subscribeToInGameEvents() {
		GameStateBroadcaster.gamePaused += handleGamePaused;
		GameStateBroadcaster.gameResumed += handleGameResumed;
	}

	private void unsubscribeFromInGameEvents() {
		GameStateBroadcaster.gamePaused -= handleGamePaused;
		GameStateBroadcaster.gameResumed -= handleGameResumed;
	}

	private void handleGameResumed() {
		this.attachedParticleSystem.playbackSpeed = cachedVelocity;
	}

	private void handleGamePaused() {
		cachedVelocity = this.attachedParticleSystem.playbackSpeed;
		this.attachedParticleSystem.playbackSpeed = 0;
	}


}
