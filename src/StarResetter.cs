/*
 * Moves a star by its Rigidbody during play. Each speed change sets a velocity scaled by speed,
 * using the int fields positiveXAxis and positiveYAxis as factors on x and y. Pause caches that
 * velocity and zeroes it, and resume restores it. Entering any trigger moves the star to its spawn
 * point at local z 50. Start subscribes to the game-wide events for the object's lifetime, while
 * the speed and pause listeners are added on game start and removed on failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarResetter : MonoBehaviour {

	Vector3 spawnPosition;
	Vector3 originalPosition;
	Rigidbody thisRigidbody;
	public int positiveXAxis;
	public int positiveYAxis;
    
	Vector3 cachedVelocity;

    void Start () {
		originalPosition = transform.localPosition;
		// The spawn point keeps the starting local x and y and sets local z to 50.
		spawnPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, 50);
		thisRigidbody = GetComponent (typeof(Rigidbody)) as Rigidbody;
		GameStateBroadcaster.gameStarted += new GameStateBroadcaster.GameState (handleGameStarted);
		GameStateBroadcaster.gameFailure += new GameStateBroadcaster.GameState (handleGameEnded);
		GameStateBroadcaster.gameRestarted += new GameStateBroadcaster.GameState (handleGameRestarted);
	}

	/// <summary>
	/// Restart resets position and velocity but keeps the listeners added on start.
	/// </summary>
	void handleGameRestarted(){
		thisRigidbody.velocity = Vector3.zero;
		// Clearing the cache stops a later resume from bringing back the previous run's velocity.
		cachedVelocity = Vector3.zero;
		transform.localPosition = originalPosition;
	}

	void handleGameEnded(){
		PlayerStat.onStatChanged -= new PlayerStat.StatChanged(handleOnStatChanged);
		unsubscribeFromInGameEvents();
		thisRigidbody.velocity = Vector3.zero;
	}

	void handleOnStatChanged(PlayerStat stat, PlayerStat.PlayerStatState? statState){
		if (stat.getKey ().Equals (PlayerStatKey.PLAYER_SPEED)) {
			float speed = stat.getValue ();
			// Velocity is speed / 40 times each axis factor on x and y, and -speed / 5 on z; for
			// example speed 40 with factors 1 and -1 gives (1, -1, -8).
			thisRigidbody.velocity = new Vector3 (speed/40*positiveXAxis, speed/40*positiveYAxis, -speed/5);
		}
	}

	void handleGameStarted(){
		cachedVelocity = Vector3.zero;
		transform.localPosition = originalPosition;
		PlayerStat.onStatChanged += new PlayerStat.StatChanged (handleOnStatChanged);
		subscribeToInGameEvents ();
	}

	void subscribeToInGameEvents(){
		GameStateBroadcaster.gamePaused += new GameStateBroadcaster.GameState (handleGamePaused);
		GameStateBroadcaster.gameResumed += new GameStateBroadcaster.GameState (handleGameResumed);
	}

	void unsubscribeFromInGameEvents(){
		GameStateBroadcaster.gamePaused -= new GameStateBroadcaster.GameState (handleGamePaused);
		GameStateBroadcaster.gameResumed -= new GameStateBroadcaster.GameState (handleGameResumed);
	}

	void handleGameResumed(){
		thisRigidbody.velocity = cachedVelocity;
	}

	void handleGamePaused(){
		cachedVelocity = thisRigidbody.velocity;
		thisRigidbody.velocity = Vector3.zero;
	}

	void OnTriggerEnter(){
		transform.localPosition = spawnPosition;
	}

}
