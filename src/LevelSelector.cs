using UnityEngine;
using System.Collections.Generic;

public class LevelSelector: MonoBehaviour{

	public static LevelSelector instance;

	//Holds the scenes to be called in the future
	Queue<int> toBeCalledScenes;

	private static float difficultyIncrement;
	//We decrement the value for every incrementFrequency*2 scenes
	private static readonly float difficultyDeceleration = 0.0045f;
	//We increment the target difficulty every incrementFrequency levels
	private static readonly int incrementFrequency = 3;
	//These 2 variables are used to determine the level_data to be chosen from
	private double targetDifficulty;
	private double currentDifficulty;
	private long numberOfScenes;
	//Caps the difficulty
	private static int difficultyCap = 2;

	void Awake (){
		if(instance == null) {
			instance = this;
			//Initialize properties
			numberOfScenes = 0;
			currentDifficulty = 0;
			difficultyIncrement = 0.225f + difficultyDeceleration;
			targetDifficulty = LevelDataHolder.instance.getBaseDifficulty() - difficultyIncrement;
			initialize();
			DontDestroyOnLoad(gameObject);
		}
	}

	void initialize(){
		toBeCalledScenes=new Queue<int>(10);
		//We generate the first scene sequentially for a player smooth experience
		for (int i = 0; i < 5; i++) {
			StartCoroutine(generateAndAppendScene());
		}
	}

	System.Collections.IEnumerator generateAndAppendScene(){
		//Increment target difficulty by difficulty increment for every incrementFrequency scenes generated
		if((numberOfScenes % (incrementFrequency * 2) == 1) && difficultyIncrement>=0.1) {
			difficultyIncrement -= difficultyDeceleration;
		}
		if(numberOfScenes % (incrementFrequency)==1) {
			targetDifficulty += difficultyIncrement;
		}
		if(numberOfScenes % (incrementFrequency * 3) == 1) {
			difficultyCap = (difficultyCap >= LevelDataHolder.instance.getMaxDifficulty()) ? LevelDataHolder.instance.getMaxDifficulty():difficultyCap+1;
		}
		int approximateDifficulty = getApproximateDifficulty();
		addToQueue(approximateDifficulty);
		//Calculate new current difficulty
		currentDifficulty = ((currentDifficulty * numberOfScenes) + approximateDifficulty) / (numberOfScenes + 1);
		numberOfScenes++;
		yield return 0;
	}

	/// <summary>
	/// Gets the approximate difficulty.
	/// </summary>
	/// <returns>The approximate difficulty.</returns>
	/// <remarks>
	///Since target will never be reached, and since we count a Approximation if too far off from the current, we choose the one which is least distant(Approximation is in appropriate direction)
	/// </remarks>
	int getApproximateDifficulty() {
		double approximation = (targetDifficulty * (numberOfScenes + 1)) - (currentDifficulty * numberOfScenes);
		int approximateDifficulty = System.Convert.ToInt32(approximation);
		return (approximateDifficulty > difficultyCap)?difficultyCap : approximateDifficulty;
	}

	//Gets the next scene to be called
	public int getNextScene(){
		if (toBeCalledScenes.Count == 0) {         //If LevelSelector still hasn't initialized
			Debug.LogError("Scenes in Queue: 0");
			return -1;
		}
		StartCoroutine (generateAndAppendScene ());
		return toBeCalledScenes.Dequeue();
	}

	//Method to add scenes to queue
	void addToQueue(int difficulty){
		int scene_id = LevelDataHolder.instance.generateRandomLevel(Mathf.RoundToInt(difficulty));
		if(scene_id >= 0) {
			toBeCalledScenes.Enqueue(scene_id);
		}
		else {
			Debug.LogError("Generated random level is " + scene_id);
		}
	}

}
