/*
 * Drives the in-game energy bar as a singleton kept across scene loads. On game start or restart
 * it fills the energy stat and runs a coroutine that lowers it one step per deplete interval,
 * which is derived from the speed stat. Every energy change redraws the indicator lights; below
 * four steps they switch to the deplete colours and the icon glow loops. The terminal value
 * triggers game failure. Pause and resume handlers exist only between start and failure, and
 * forcePauseDepletion makes them ignored until forceResumeDepletion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnergyMeter : MonoBehaviour
{

	public static EnergyMeter instance;
	bool toDeplete;
	bool toGlow;
	List<TransitionData>  refillAnimation;
	List<TransitionData> glowAnimation;
	List<TransitionData> energyPopTransitionData;
	List<GameObject> lightIndicators;
	List<Image> lightIndicatorImages;
	Image lightIcon;
	Image lightBackground;
	Color normalColor = new Color (0.00784313f, 1f, 0.015686f, 1f);
	Color depleteColor = new Color (0.53515625f, 0.00784313f, 1f, 1f);
	Color lightIconDepleteColor = new Color (0.58984375f, 0f, 1f);
	/// <summary>
	/// Created once in Awake and reused, so every StartCoroutine and StopCoroutine on the glow acts
	/// on this same iterator.
	/// </summary>
	IEnumerator glowIndicators;
	float depleteInterval;

	/// <summary>
	/// Set by forcePauseDepletion; while true, ordinary pause and resume events are ignored.
	/// </summary>
	bool artificiallyPaused;

	PlayerStat energyStat;
	PlayerStat speedStat;
	Vector3 energyPopPosition = new Vector3 (0, 521, 0);

	void Awake(){
		// Only the first instance sets itself up and becomes the singleton; later copies skip all
		// setup.
		if (!instance) {
			initializeObjects ();
			initializeListeners ();
			energyStat = PlayerStat.getPlayerStat (PlayerStatKey.PLAYER_ENERGY);
			speedStat = PlayerStat.getPlayerStat (PlayerStatKey.PLAYER_SPEED);
			glowIndicators = glowIndicator ();
			// Must run after initializeObjects, because the glow animation targets lightIcon.
			initializeAnimationData ();
			instance = this;
			DontDestroyOnLoad (gameObject);
		}

	}

	void initializeObjects(){
		lightIndicators = Helpers.getChildGameObjectsWithTag (gameObject, Constants.activeTag,false);
		lightIndicatorImages = new List<Image> (15);
		List<GameObject> inactiveChildren = Helpers.getChildGameObjectsWithTag (gameObject, Constants.inactiveTag,false);
		// Depends on child order: the first inactive-tagged child is the background and the second
		// is the icon.
		lightIcon =  inactiveChildren[1].GetComponent(typeof (Image)) as Image;
		lightBackground = inactiveChildren[0].GetComponent(typeof (Image)) as Image;

		foreach (GameObject child in lightIndicators) {
			var childImage = child.GetComponent(typeof (Image)) as Image;
			lightIndicatorImages.Add (childImage);
		}
	}

	void initializeListeners(){
		GameStateBroadcaster.gameStarted += new GameStateBroadcaster.GameState (handleGameStarted);
		GameStateBroadcaster.gameRestarted += new GameStateBroadcaster.GameState (handleGameRestarted);
		GameStateBroadcaster.gameFailure += new GameStateBroadcaster.GameState (handleGameEnded);
		PlayerStat.onStatChanged += new PlayerStat.StatChanged (handleOnStatChanged);
	}

	void initializeAnimationData(){
		refillAnimation = new List<TransitionData>(1) {
			new TransitionData (new Vector3 (1.2f, 1.2f, 1.2f), transform,gameObject.GetInstanceID(), TransitionTurnBackType.WITHANIMATION, gameObject.GetInstanceID().ToString(),
				TransitionType.SCALE, 1f, 10f)
		};
		glowAnimation = new List<TransitionData> (1) {
			new TransitionData (lightIconDepleteColor, lightIcon,lightIcon.GetInstanceID(), TransitionTurnBackType.WITHANIMATION, lightIcon.GetInstanceID().ToString(),
				1f, 1f)
		};
		energyPopTransitionData = new List<TransitionData>(1) {
			new TransitionData (energyPopPosition, transform,gameObject.GetInstanceID(), TransitionTurnBackType.WITHANIMATION, gameObject.GetInstanceID().ToString(),
				TransitionType.POSITION, 7f, 10f)
		};
	}

	void handleGameStarted ()
	{
		// Start and restart share these steps, but only start subscribes the pause and resume
		// handlers, which handleGameEnded removes.
		recalculateDepleteInterval (speedStat);
		toDeplete = true;
		toGlow = false;
		energyStat.setValueToMax (false);
		// Clears depletion, glow and animations from the previous run before starting a single new
		// depletion loop.
		StopAllCoroutines ();

		StartCoroutine (decrementEnergyOverTime ());
		setLightIndicators ((int)energyStat.getValue ());
		subscribeEvents ();
	}

	void handleGameRestarted(){
		// A restart drops any forced pause, so the new run depletes normally.
		artificiallyPaused = false;
		recalculateDepleteInterval (speedStat);
		toDeplete = true;
		toGlow = false;
		energyStat.setValueToMax (false);
		StopAllCoroutines ();

		StartCoroutine (decrementEnergyOverTime ());
		setLightIndicators ((int)energyStat.getValue ());
	}

	void handleGameEnded(){
		toDeplete = false;
		StopAllCoroutines ();
		artificiallyPaused = false;
		unsubscribeEvents ();
	}

	void subscribeEvents(){
		GameStateBroadcaster.gamePaused += new GameStateBroadcaster.GameState (handleGamePaused);
		GameStateBroadcaster.gameResumed += new GameStateBroadcaster.GameState (handleGameResumed);
	}

	void unsubscribeEvents(){
		GameStateBroadcaster.gamePaused -= new GameStateBroadcaster.GameState (handleGamePaused);
		GameStateBroadcaster.gameResumed -= new GameStateBroadcaster.GameState (handleGameResumed);
	}

	void handleGameResumed(){
		if (!artificiallyPaused) {
			resumeDepletion ();
		}
	}

	void handleGamePaused(){
		if (!artificiallyPaused) {
			pauseDepletion ();
		}
	}

	void pauseDepletion(){
		// This also stops the glow and any TransitionHelper animation started from this component.
		StopAllCoroutines ();
	}

	void resumeDepletion(){
		// Depletion restarts at the beginning of an interval, and the glow restarts only if energy
		// is still low.
		StartCoroutine (decrementEnergyOverTime ());
		if (toGlow) {
			StartCoroutine (glowIndicators);
		}
	}

	public void forcePauseDepletion(){
		pauseDepletion ();
		artificiallyPaused = true;
	}

	public void forceResumeDepletion(){
		resumeDepletion ();
		artificiallyPaused = false;
	}

	public void setToDeplete (bool toDeplete)
	{
		this.toDeplete = toDeplete;
	}

	public void setDepleteInterval (float timeInterval)
	{
		this.depleteInterval = timeInterval;
	}

	IEnumerator decrementEnergyOverTime()
	{	
		// Each interval is split into ten waits, so a changed depleteInterval takes effect within
		// the current step; for example an 8 second interval waits ten times 0.8 seconds and then
		// lowers energy one step. toDeplete is checked only between steps, so clearing it lets the
		// current step finish unless the coroutine is stopped.
		int limit = 10;
		while (toDeplete) {
			for (int i = 0; i < limit; i++) {
				yield return new WaitForSeconds(depleteInterval / limit);
			}
			energyStat.decrementValueStep (true);
		}
	}

	void recalculateDepleteInterval(PlayerStat speedStat){
		float speed = speedStat.getValue ();
		// Interval is (maximum speed / speed + 1.5) * 4: with a maximum of 100, speed 50 gives (2
		// + 1.5) * 4 = 14 seconds per step, and full speed gives 10 seconds.
		this.depleteInterval = (speedStat.getMaximumLimit () / speed + 1.5f) * 4;
	}
		
	void handleOnStatChanged(PlayerStat stat, PlayerStat.PlayerStatState? statState)
	{
		if (stat.getKey ().Equals (PlayerStatKey.PLAYER_ENERGY)) {
			// The energy value is truncated to a whole number of lit indicators.
			int steps = (int)stat.getValue ();
			setLightIndicators (steps);
			// On the terminal value the empty sound and pop animation start, and game failure is
			// broadcast; a value increase plays only the refill scale pulse.
			if (statState.HasValue && statState.Value.Equals (PlayerStat.PlayerStatState.TerminalValue)) {
				SoundManager.instance.playSound (AudioEnum.ENERGY_EMPTY, 0);
				StartCoroutine (TransitionHelper.instance.doAnimations (energyPopTransitionData));
				GameStateBroadcaster.invokeGameFailureTrigger ();
			} else if (statState.HasValue && statState.Value.Equals (PlayerStat.PlayerStatState.ValueIncreased)) {
				StartCoroutine (TransitionHelper.instance.doAnimations (refillAnimation));
			}
		} else if (stat.getKey ().Equals (PlayerStatKey.PLAYER_SPEED)) {
			recalculateDepleteInterval (stat);
		}
	}

	void setLightIndicators(int steps){
		// Below four steps the glow is started only once and the background takes the deplete
		// colour; at four or more the glow stops and the icon and background go back to normal.
		if (steps < 4) {
			if (!toGlow) {
				toGlow = true;
				StartCoroutine (glowIndicators);
			}
			lightBackground.color = depleteColor;

		} else {
			toGlow = false;
			StopCoroutine (glowIndicators);
			lightIcon.color = Color.white;
			lightBackground.color = normalColor;
		}
		for (int i = 0; i < lightIndicators.Count; i++) {
			if (steps < 4) {
				lightIndicatorImages [i].color = depleteColor;
			} else {
				lightIndicatorImages [i].color = normalColor;
			}
			// Indicator i is lit only when i < steps, so 3 steps light indicators 0 to 2, and a
			// count above the indicator total lights them all.
			if (i < steps) {
				lightIndicators [i].SetActive (true);
			} else {
				lightIndicators [i].SetActive (false);
			}
		}
	}

	IEnumerator glowIndicator ()
	{
		// Repeats the glow animation back to back while toGlow is true; the flag is checked only
		// between runs.
		while (toGlow) {
			yield return StartCoroutine (TransitionHelper.instance.doAnimations (glowAnimation));
		}
	}
}
