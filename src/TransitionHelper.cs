/*
 * Tweens colour, scale, local position, world rotation and numeric text toward targets given as
 * TransitionData, and can return each one to its starting value afterwards. doAnimations passes
 * each datum, by type, to a wrapper. The wrapper saves the start value, runs a leaf coroutine that
 * lerps every frame until the value is close enough, and then applies the turn-back. Each leaf
 * coroutine raises a counter keyed by transition type and mutex name, and lowers it in a finally
 * block; doAnimations waits until every type's counter for the batch's name is back to zero. Every
 * started enumerator is recorded per type and action object id, so stopAnimation, or a new
 * transition of the same type, can stop and dispose it. loadSpriteRenderers must run before any
 * colour transition whose action object is a GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionHelper : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake that runs; later instances leave it pointing at that first component.
	/// </summary>
	public static TransitionHelper instance;

	//	Renderers of a game object and its children, stored by the game object's instance id
	private Dictionary<int,List<System.Object>> rendererList;

	//	Number of running transitions per transition type and mutex name
	private Dictionary<TransitionType, Dictionary<string,int>> mutexDictionary;

	//	Every coroutine of the running transition, per transition type and action object id
	private Dictionary<TransitionType, Dictionary<int, List<IEnumerator>>> transitionDictionary;

	/// <summary>
	/// Cached result of Enum.GetValues, so the per-type loops in doAnimations, isBatchRunning and
	/// stopAnimation always cover every TransitionType.
	/// </summary>
	private Array transitionTypes;


	/// <summary>
	/// Awake every scene
	/// </summary>
	void Awake()
	{
		// Only the first instance builds its dictionaries. Any later instance keeps them null, so
		// only the component held in instance can run transitions.
		if(instance == null){
			instance = this;
			rendererList = new Dictionary<int,List<System.Object>>();
			transitionTypes = Enum.GetValues(typeof(TransitionType));
			int transitionTypesCount = transitionTypes.Length;

			mutexDictionary = new Dictionary<TransitionType, Dictionary<string,int>>(transitionTypesCount);

			transitionDictionary = new Dictionary<TransitionType, Dictionary<int, List<IEnumerator>>>(transitionTypesCount);

			// Giving each type an empty inner dictionary up front lets the rest of the class index
			// mutexDictionary[type] and transitionDictionary[type] without checks.
			foreach(TransitionType transitionType in transitionTypes){
				mutexDictionary.Add(transitionType,new Dictionary<string, int>() );

				transitionDictionary.Add(transitionType,new Dictionary<int, List<IEnumerator>>());
			}
		}
	}

	/// <summary>
	/// The whole batch is keyed by the first datum's mutexName, so the list must be non-empty. All
	/// of its entries are counted under that one name, whatever their own mutexName holds.
	/// </summary>
	public IEnumerator doAnimations(List<TransitionData> transitionData){

		// Seeding a zero count for every type means isBatchRunning can index all types under this
		// name without a missing-key exception, even for types the batch never uses.
		foreach(TransitionType type in transitionTypes ){
			mutexDictionary[type].TryAdd(transitionData[0].mutexName, 0);
		}
		// Each datum is started without waiting, so the transitions in a batch run side by side.
		foreach(TransitionData transitionDatum in transitionData){
			decideAndTriggerAnimation(transitionDatum);
		}

		// Finishes only when the leaf counters of all types for this name have dropped back to
		// zero, which includes turn-back phases because they use the same counters.
		while(isBatchRunning(transitionData[0].mutexName)){
			yield return null;
		}
	}

	/// <summary>
	/// Expects every type to already hold a key for mutexName; doAnimations seeds those keys before
	/// it calls this.
	/// </summary>
	private bool isBatchRunning(string mutexName){
		foreach(TransitionType type in transitionTypes ){
			if(mutexDictionary[type][mutexName] !=0){
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// Decides and trigger animation.
	/// </summary>
	/// <param name="transitionDatum">Transition datum.</param>
	private void decideAndTriggerAnimation(TransitionData transitionDatum){
		// A new transition of one type on an object first stops and disposes the earlier ones of
		// that same type. Disposing runs their finally blocks, so their counters are lowered
		// before the new one starts.
		int instanceId = transitionDatum.actionObjectId;
		TransitionType type = transitionDatum.type;
		stopCoRoutine(type, instanceId);
		IEnumerator transition = null;
		if(type.Equals(TransitionType.COLOR))
		{
			transition = changeColors(transitionDatum);
		}else if(type.Equals(TransitionType.SCALE))
		{
			transition = changeScale(transitionDatum);
		}else if(type.Equals(TransitionType.POSITION))
		{
			transition = changeLocalPosition(transitionDatum);
		}else if(type.Equals(TransitionType.ROTATION))
		{
			transition = changeRotation(transitionDatum);
		}else if(type.Equals(TransitionType.COUNTER))
		{
			transition = changeCount(transitionDatum);
		}

		// The outer wrapper is stored as well as the inner coroutines it stores itself, so
		// stopCoRoutine can halt every nesting level.
		storeAnimation(type,instanceId,transition);
		StartCoroutine(transition);
	}


	/// <summary>
	/// Changes the colors.
	/// </summary>
	/// <param name="transitionDatum">Transition datum.</param>
	public IEnumerator changeColors(TransitionData transitionDatum)
	{
		// The single target is wrapped in a one-element list, so the list-based overloads below
		// apply it to every renderer.
		List<object> targets = new List<object> (1);
		targets.Add(transitionDatum.target);
		List<Color> targetColors = convertToColorList(targets);
		IEnumerator transition = null;
		if(transitionDatum.actionObject is GameObject)
		{
			// For a GameObject, the renderers come from rendererList, filled by
			// loadSpriteRenderers. If that was not called for this object, the dictionary indexer
			// throws KeyNotFoundException.
			transition = changeColors(targetColors,rendererList[((GameObject)transitionDatum.actionObject).GetInstanceID()], transitionDatum.turnBackType,transitionDatum.mutexName, transitionDatum.actionObjectId, transitionDatum.speed, transitionDatum.turnBackSpeed);

		}else if(transitionDatum.actionObject is SpriteRenderer || transitionDatum.actionObject is TextMesh || transitionDatum.actionObject is Image){
			List<object> renderers = new List<object>();
			renderers.Add(transitionDatum.actionObject);
			transition = changeColors(targetColors,renderers, transitionDatum.turnBackType,transitionDatum.mutexName, transitionDatum.actionObjectId, transitionDatum.speed, transitionDatum.turnBackSpeed);
		}else{
			Debug.LogError("actionObject is neither GameObject nor SpriteRenderer/TextMesh but type "+ transitionDatum.actionObject.GetType()+" for type"+transitionDatum.type );
		}
		storeAnimation(transitionDatum.type,transitionDatum.actionObjectId,transition);
		// Waits for the turn-back wrapper, which is also stored under the datum's type and id so
		// it can be stopped.
		yield return StartCoroutine(transition);

	}

	/// <summary>
	/// Keeps only the Color entries; other entries are dropped and logged, so the result can be
	/// shorter than the input.
	/// </summary>
	private List<Color> convertToColorList(List<object> objectList){
		List<Color> colorList = new List<Color>();
		bool nonColorTypeFound = false;
		foreach(object currObject in objectList){
			if(currObject is Color){
				colorList.Add((Color)currObject);
			}else{
				nonColorTypeFound = true;
			}
		}
		if(nonColorTypeFound){
			Debug.LogError("Some objects were not of type color objectList Count is "+objectList.Count + " ColorList count is "+ colorList.Count);
		}
		return colorList;
	}

	/// <summary>
	/// Changes the color.
	/// </summary>
	/// <param name="targetColors">Target colors.</param>
	/// <param name="renderers">Renderers.</param>
	/// <param name="turnBackType">Turn back type.</param>
	/// <param name="gameObjectName">Game object name.</param>
	public IEnumerator changeColors(List<Color> targetColors, List<System.Object> renderers, TransitionTurnBackType turnBackType, string gameObjectName, int instanceId, float speed = 20, float turnBackSpeed = 10)
	{
		// Snapshots each renderer's colour in list order, so that during turn-back
		// originalColors[i] pairs with renderers[i].
		List<Color> originalColors = new List<Color>();
		foreach(System.Object colorRenderer in renderers){
			if(colorRenderer is SpriteRenderer){
				SpriteRenderer currRenderer = (SpriteRenderer)colorRenderer;
				originalColors.Add(new Color(currRenderer.color.r, currRenderer.color.g, currRenderer.color.b, currRenderer.color.a));
			}else if(colorRenderer is TextMesh){
				TextMesh currRenderer = (TextMesh)colorRenderer;
				originalColors.Add(new Color(currRenderer.color.r,currRenderer.color.g,currRenderer.color.b, currRenderer.color.a));
			}else if(colorRenderer is Image) {
				Image currRenderer = (Image)colorRenderer;
				originalColors.Add(new Color(currRenderer.color.r,currRenderer.color.g,currRenderer.color.b, currRenderer.color.a));
			}else{
				Debug.LogError("Adding to original Colors: renderer is neither textMesh nor Sprite; original Color count: "+originalColors.Count+" renderer type "+ colorRenderer.GetType()+" for gameObject "+gameObjectName);
			}
		}

		// Forward pass. This overload starts a leaf coroutine per renderer and only waits on the
		// last one.
		IEnumerator forwardTransition = changeColors(targetColors, renderers, gameObjectName, instanceId, speed);
		storeAnimation(TransitionType.COLOR, instanceId, forwardTransition);

		yield return StartCoroutine(forwardTransition);

		// Renderers other than the last may still be fading, so this waits for the shared COLOR
		// count under this name. That count also covers colour transitions of other objects using
		// the same name.
		while(mutexDictionary[TransitionType.COLOR][gameObjectName] != 0){
			yield return null;
		}

		// WITHOUTANIMATION snaps back at once; WITHANIMATION lerps back at turnBackSpeed; any
		// other turn-back type leaves the target colours in place.
		if( turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
		{
			for(int i = 0; i < renderers.Count; i++){
				if(renderers[i] is SpriteRenderer){
					((SpriteRenderer)renderers[i]).color = originalColors[i];
				}else if(renderers[i] is TextMesh){
					((TextMesh)renderers[i]).color = originalColors[i];
				}else if(renderers[i] is Image){
					((Image)renderers[i]).color = originalColors[i];
				}else{
					Debug.LogError("TurnBack No anim: renderer is neither textMesh nor Sprite; original Color count: "+originalColors.Count+" renderer type "+ renderers[i].GetType()+" for gameObject "+gameObjectName);
				}
			}
		}else if( turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
		{
			// Returns to the snapshot colours using the same per-renderer pairing as the forward
			// pass.
			IEnumerator transition = changeColors(originalColors, renderers, gameObjectName, instanceId, turnBackSpeed);

			storeAnimation(TransitionType.COLOR, instanceId, transition);
			yield return StartCoroutine(transition);

			while(mutexDictionary[TransitionType.COLOR][gameObjectName] != 0){
				yield return null;
			}

		}
	}

	/// <summary>
	/// Pairs renderers with colours by index and clamps to the last colour. With three renderers
	/// and one colour, all three get colour 0. With three of each, renderer 0 gets colour 0,
	/// renderer 1 gets colour 1, and the last gets colour 2.
	/// </summary>
	public IEnumerator changeColors(List<Color> targetColor, List<System.Object> renderers, string gameObjectName, int instanceId, float speed = 20)
	{
		if(renderers.Count != 0 ){
			bool error = false;
			// Every renderer but the last is started and left running. Only the final one is
			// awaited below, so this coroutine can end before the others finish.
			for (int i = 0, j=0; i < renderers.Count -1; i++) {
				try{
					// An empty targetColor list makes the index -1, and the indexer throws
					// ArgumentOutOfRangeException, which the catch below logs.
					IEnumerator transition = changeColor(targetColor[j>targetColor.Count-1 ?targetColor.Count-1 : j], renderers[i],gameObjectName, speed);
					storeAnimation(TransitionType.COLOR, instanceId, transition);

					StartCoroutine(transition);
					j++;

				}catch( ArgumentOutOfRangeException ){
					Debug.LogError("Out of range renderer Count: "+renderers.Count + " targetColor Count: " + targetColor.Count+" j= "+j+" i= "+i+" for gameObject "+ gameObjectName);
					error = true;
				}
			}
			// After any indexing error, the last renderer is not started and the coroutine ends at
			// once.
			if(!error){
				IEnumerator transition = changeColor(targetColor[targetColor.Count-1],renderers[renderers.Count -1],gameObjectName, speed);
				storeAnimation(TransitionType.COLOR, instanceId, transition);

				yield return StartCoroutine(transition);
			}
		}else{
			Debug.LogError("Colors and renderers list length do not match or is 0 spriteRenderersLength "+renderers.Count +" colorsLength "+ targetColor.Count);
		}
	}

	/// <summary>
	/// Raising the counter before try and lowering it in finally keeps it balanced when the loop
	/// ends normally, when it throws, and when stopCoRoutine disposes the iterator.
	/// </summary>
	public IEnumerator changeColor(Color targetColor, System.Object renderer, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.COLOR);

		try{
			// Slow speeds get a looser tolerance. At speed 20, diff is 14, so the tolerance is
			// 0.05. At speed 3, diff is -3, so it is 0.03 × 3 = 0.09. The tolerance only grows
			// once speed is below 5.
			float diff = speed - 6;
			float finalApprox = diff < -1 ? 0.03f * -diff : 0.05f;


			if(renderer is SpriteRenderer){
				// Each frame moves a share of Time.deltaTime × speed of the remaining gap. At
				// 0.016 s and speed 20 that is 32 percent per frame, an ease-out that never
				// reaches the target exactly, so the loop ends within tolerance and the colour is
				// then snapped.
				while(!Helpers.areApproximatelyEqual(((SpriteRenderer)renderer).color, targetColor, finalApprox))
				{
					((SpriteRenderer)renderer).color = Color.Lerp(((SpriteRenderer)renderer).color, targetColor, Time.deltaTime * speed);
					yield return null;
				}
				((SpriteRenderer)renderer).color = targetColor;

			}else if(renderer is TextMesh){
				while(!Helpers.areApproximatelyEqual(((TextMesh)renderer).color, targetColor, finalApprox))
				{
					((TextMesh)renderer).color = Color.Lerp(((TextMesh)renderer).color, targetColor, Time.deltaTime * speed);
					yield return null;
				}
				((TextMesh)renderer).color = targetColor;
			}else if(renderer is Image){
				while(!Helpers.areApproximatelyEqual(((Image)renderer).color, targetColor, finalApprox))
				{
					((Image)renderer).color = Color.Lerp(((Image)renderer).color, targetColor, Time.deltaTime * speed);
					yield return null;
				}
				((Image)renderer).color = targetColor;
			}else{
				Debug.LogError("native change color: renderer is neither textMesh nor Sprite; renderer type "+ renderer.GetType()+" for gameObject "+gameObjectName);
			}
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.COLOR);
		}
	}

	/// <summary>
	/// Changes the scale.
	/// </summary>
	/// <param name="transitionData">Transition data.</param>
	public IEnumerator changeScale(TransitionData transitionData)
	{


		// target is unboxed as Vector3, so a datum for this type must carry a boxed Vector3, or
		// the cast throws InvalidCastException.
		if(transitionData.actionObject is Transform){
			Transform transformObject = (Transform)transitionData.actionObject;
			Vector3 originalScale = new Vector3(transformObject.localScale.x, transformObject.localScale.y, transformObject.localScale.z);
			IEnumerator transition = changeScale((Vector3)transitionData.target, transformObject, transitionData.mutexName, transitionData.speed);
			storeAnimation(transitionData.type, transitionData.actionObjectId, transition);


			// Unlike the colour path, this does not wait on the SCALE counter; this transition
			// runs only one leaf coroutine, so awaiting it is enough.
			yield return StartCoroutine(transition);



			// WITHOUTANIMATION restores the saved scale at once; WITHANIMATION lerps back at
			// turnBackSpeed under the same mutex name.
			if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
			{
				transformObject.localScale = originalScale;
			}else if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
			{
				IEnumerator transitionWithback = changeScale(originalScale, transformObject, transitionData.mutexName, transitionData.turnBackSpeed);
				storeAnimation(transitionData.type, transitionData.actionObjectId, transitionWithback);
				yield return StartCoroutine(transitionWithback);
			}
		}else{
			Debug.LogError("actionObject is not Transform for type"+transitionData.type );
		}

	}


	/// <summary>
	/// Changes the scale.
	/// </summary>
	/// <param name="targetScale">Target scale.</param>
	/// <param name="transform">Transform.</param>
	public IEnumerator changeScale(Vector3 targetScale, Transform transform, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.SCALE);

		try{
			float diff = speed - 6;
			// Same tolerance rule as colour with a different base. At speed 20 the tolerance is
			// 0.01; at speed 2, diff is -4, so it is 0.02 × 4 = 0.08.
			float finalApprox = diff < -1 ? 0.02f * -diff : 0.01f;

			while(!Helpers.areApproximatelyEqual(transform.localScale, targetScale, finalApprox))
			{
				transform.localScale = Vector3.Lerp(transform.localScale, targetScale,Time.deltaTime * speed);
				yield return null;
			}
			// Lerping only approaches the target, so the loop exits within tolerance and the exact
			// scale is then set.
			transform.localScale = targetScale;
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.SCALE);
		}
	}


	/// <summary>
	/// Changes the local position.
	/// </summary>
	/// <param name="transitionData">Transition data.</param>
	public IEnumerator changeLocalPosition(TransitionData transitionData)
	{


		// The position is read and written through localPosition, so the motion is relative to the
		// parent.
		if(transitionData.actionObject is Transform){
			Transform transformObject = (Transform)transitionData.actionObject;
			Vector3 originalPosition = new Vector3(transformObject.localPosition.x, transformObject.localPosition.y, transformObject.localPosition.z);

			IEnumerator transition = changeLocalPosition((Vector3)transitionData.target, transformObject, transitionData.mutexName, transitionData.speed);
			storeAnimation(transitionData.type, transitionData.actionObjectId, transition);

			yield return StartCoroutine(transition);


			// WITHOUTANIMATION restores the saved local position at once; WITHANIMATION lerps back
			// at turnBackSpeed.
			if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
			{
				transformObject.localPosition = originalPosition;
			}else if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
			{
				IEnumerator transitionWithback = changeLocalPosition(originalPosition, transformObject, transitionData.mutexName, transitionData.turnBackSpeed);

				storeAnimation(transitionData.type, transitionData.actionObjectId, transitionWithback);
				yield return StartCoroutine(transitionWithback);
			}
		}else{
			Debug.LogError("actionObject is not Transform for type"+transitionData.type );
		}


	}

	/// <summary>
	/// Changes the local position.
	/// </summary>
	/// <param name="targetLocalPosition">Target local position.</param>
	/// <param name="transform">Transform.</param>
	public IEnumerator changeLocalPosition(Vector3 targetLocalPosition, Transform transform, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.POSITION);

		try{
			float diff = speed - 6;
			// At speed 20 the tolerance is 0.01; at speed 4, diff is -2, so it is 0.04.
			float finalApprox = diff < -1 ? 0.02f * -diff : 0.01f;

			while(!Helpers.areApproximatelyEqual(transform.localPosition, targetLocalPosition, finalApprox))
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, targetLocalPosition, Time.deltaTime * speed );
				yield return null;
			}
			transform.localPosition = targetLocalPosition;
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.POSITION);
		}
	}
	/// <summary>
	/// Works on world rotation (transform.rotation), not localRotation. The start is kept as Euler
	/// angles and rebuilt with Quaternion.Euler for the turn-back.
	/// </summary>
	public IEnumerator changeRotation(TransitionData transitionData)
	{


		if(transitionData.actionObject is Transform){
			Transform transformObject = (Transform)transitionData.actionObject;
			Vector3 originalRotation = new Vector3((transformObject.rotation.eulerAngles).x, (transformObject.rotation.eulerAngles).y, (transformObject.rotation.eulerAngles).z);

			IEnumerator transition = changeRotation((Vector3)transitionData.target, transformObject, transitionData.mutexName, transitionData.speed);
			storeAnimation(transitionData.type, transitionData.actionObjectId, transition);

			yield return StartCoroutine(transition);


			// WITHOUTANIMATION snaps back to the saved rotation; WITHANIMATION rotates back at
			// turnBackSpeed.
			if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
			{
				transformObject.rotation = Quaternion.Euler(originalRotation);
			}else if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
			{
				IEnumerator transitionWithback = changeRotation(originalRotation, transformObject, transitionData.mutexName, transitionData.turnBackSpeed);

				storeAnimation(transitionData.type, transitionData.actionObjectId, transitionWithback);
				yield return StartCoroutine(transitionWithback);
			}
		}else{
			Debug.LogError("actionObject is not Transform for type"+transitionData.type );
		}
	}
	public IEnumerator changeRotation(Vector3 targetRotation, Transform transform, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.ROTATION);

		try{
			float diff = speed - 6;
			// Here the tolerance is an angle in degrees compared against Quaternion.Angle. At
			// speed 20 it is 1 degree; at speed 2 it is 0.02 × 4 = 0.08 degrees.
			float finalApprox = diff < -1 ? 0.02f * -diff : 1f;


			while(Quaternion.Angle(transform.rotation, Quaternion.Euler(targetRotation)) > finalApprox)
			{
				// Quaternion.Lerp moves toward the target by Time.deltaTime × speed of the
				// remaining rotation each frame, so after the loop the exact target is set.
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(targetRotation), Time.deltaTime * speed);
				yield return null;
			}
			transform.rotation = Quaternion.Euler(targetRotation);
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.ROTATION);
		}
	}


	/// <summary>
	/// Handles TextMesh and UI Text the same way. target is unboxed as long, so a boxed int or
	/// other numeric type throws InvalidCastException.
	/// </summary>
	public IEnumerator changeCount(TransitionData transitionData)
	{

		if(transitionData.actionObject is TextMesh)
		{
			TextMesh textMeshObject = (TextMesh)transitionData.actionObject;
			long originalNumber = 0;
			try
			{
				// If the text is not a whole number, originalNumber stays 0, so a turn-back then
				// goes to 0.
				originalNumber = long.Parse(textMeshObject.text);
			}
			catch(FormatException)
			{
				Debug.LogError ("format exception for textMesh string "+textMeshObject.text);
			}

			// The leaf overload parses the text again. Text that is not a number throws there
			// after the counter was raised, and its finally lowers the counter again.
			IEnumerator transition = changeCount((long)transitionData.target, textMeshObject, transitionData.mutexName, transitionData.speed);

			storeAnimation(transitionData.type, transitionData.actionObjectId, transition);
			yield return StartCoroutine(transition);




			// WITHOUTANIMATION writes the saved number back at once; WITHANIMATION counts back to
			// it at turnBackSpeed.
			if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
			{
				textMeshObject.text = originalNumber.ToString();
			}else if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
			{

				IEnumerator transitionWithback = changeCount(originalNumber, textMeshObject, transitionData.mutexName, transitionData.turnBackSpeed);
				storeAnimation(transitionData.type, transitionData.actionObjectId, transitionWithback);

				yield return StartCoroutine(transitionWithback);
			}

		}else if(transitionData.actionObject is Text)
		{
			Text textObject = (Text)transitionData.actionObject;
			long originalNumber = 0;
			try
			{
				// As for TextMesh, a parse failure leaves the start at 0, which is then used as
				// the turn-back value.
				originalNumber = long.Parse(textObject.text);
			}
			catch(FormatException)
			{
				Debug.LogError ("format exception for textMesh string "+textObject.text);
			}

			IEnumerator transition = changeCount((long)transitionData.target, textObject, transitionData.mutexName, transitionData.speed);

			storeAnimation(transitionData.type, transitionData.actionObjectId, transition);
			yield return StartCoroutine(transition);




			// Same turn-back choice as the TextMesh branch, applied to the UI Text.
			if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHOUTANIMATION))
			{
				textObject.text = originalNumber.ToString();
			}else if( transitionData.turnBackType.Equals(TransitionTurnBackType.WITHANIMATION))
			{

				IEnumerator transitionWithback = changeCount(originalNumber, textObject, transitionData.mutexName, transitionData.turnBackSpeed);
				storeAnimation(transitionData.type, transitionData.actionObjectId, transitionWithback);

				yield return StartCoroutine(transitionWithback);
			}

		}else{
			Debug.LogError("actionObject is not textMesh for type"+transitionData.type );
		}





	}
	/// <summary>
	/// The value is tracked as a float so fractional progress carries over between frames; only the
	/// truncated long is shown in the text.
	/// </summary>
	public IEnumerator changeCount(long targetNumber, Text textObject, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.COUNTER);
		try{
			float diff = speed - 6;
			// The tolerance is in whole counts. At speed 20 it is 2; at speed 2, diff is -4, so it
			// is 4.
			float finalApprox = diff < -1 ? -diff : 2;

			float currentValue = long.Parse(textObject.text);


			while(!Helpers.areApproximatelyEqual((long)currentValue, targetNumber, finalApprox))
			{
				// Eases toward the target. From 0 toward 100 with t = 0.32, the frames show 32,
				// then 53, and so on, and the loop ends within tolerance before the exact target
				// is written.
				currentValue = Mathf.Lerp(currentValue, targetNumber, Time.deltaTime * speed);
				textObject.text = ((long)currentValue).ToString();
				yield return null;

			}
			textObject.text = targetNumber.ToString();
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.COUNTER);
		}
	}
	/// <summary>
	/// Same counting logic as the Text overload, for a TextMesh.
	/// </summary>
	public IEnumerator changeCount(long targetNumber, TextMesh textMesh, string gameObjectName, float speed = 20)
	{
		changeMutex(+1, gameObjectName, TransitionType.COUNTER);
		try{
			float diff = speed - 6;
			float finalApprox = diff < -1 ? -diff : 2;

			// Parsing the live text means the count starts from whatever the text shows at this
			// moment.
			float currentValue = long.Parse(textMesh.text);


			while(!Helpers.areApproximatelyEqual((long)currentValue, targetNumber, finalApprox))
			{
				// Truncating for display keeps the shown numbers whole while currentValue keeps
				// the fractional part.
				currentValue = Mathf.Lerp(currentValue, targetNumber, Time.deltaTime * speed);
				textMesh.text = ((long)currentValue).ToString();
				yield return null;

			}
			textMesh.text = targetNumber.ToString();
		}finally{
			changeMutex(-1, gameObjectName, TransitionType.COUNTER);
		}
	}

	/// <summary>
	/// Loads the sprite renderers.
	/// </summary>
	/// <param name="gameObjects">Game objects.</param>
	public void loadSpriteRenderers(List<GameObject> gameObjects)
	{
		// For each object, collects SpriteRenderers and then TextMeshes from the object and all
		// its children, inactive ones included. Image components are not collected here.
		foreach (GameObject gameObject in gameObjects)
		{
			List<System.Object> spriteRenderers = new List<System.Object>();
			SpriteRenderer[] colorRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
			TextMesh[] textRenderers =	gameObject.GetComponentsInChildren<TextMesh>(true);

			foreach (SpriteRenderer colorRenderer in colorRenderers) {
				spriteRenderers.Add(colorRenderer);
			}
			foreach (TextMesh textRenderer in textRenderers) {
				spriteRenderers.Add(textRenderer);
			}
			// Keyed by the GameObject's instance id, matching the lookup in changeColors. Loading
			// the same object again replaces its list.
			rendererList[gameObject.GetInstanceID()] = spriteRenderers;
		}
	}

	/// <summary>
	/// An existing count is changed by delta. A name not yet present starts at 1, the value a first
	/// +1 gives.
	/// </summary>
	private void changeMutex(int delta, string mutexName, TransitionType type){
		if(mutexDictionary[type].ContainsKey(mutexName)){
			mutexDictionary[type][mutexName]  += delta;
		}else{
			mutexDictionary[type][mutexName] = 1;
		}
	}

	/// <summary>
	/// Appends without removing, so a list keeps every enumerator started for this type and id
	/// until stopCoRoutine clears it.
	/// </summary>
	private void storeAnimation(TransitionType transitionType,int instanceId, IEnumerator enumerator){
		if(!transitionDictionary[transitionType].ContainsKey(instanceId)){
			transitionDictionary[transitionType][instanceId] = new List<IEnumerator>();
		}
		transitionDictionary[transitionType][instanceId].Add(enumerator);
	}

	/// <summary>
	/// With no type given, stops the object's transitions of every type; otherwise only the given
	/// one.
	/// </summary>
	public void stopAnimation(int instanceId, TransitionType? transitionType = null){
		if(transitionType == null){
			foreach(TransitionType type in transitionTypes){
				stopCoRoutine(type, instanceId);
			}
		}else{
			stopCoRoutine((TransitionType)transitionType, instanceId);
		}
	}

	/// <summary>
	/// StopCoroutine halts each recorded enumerator. Dispose then runs any pending finally block in
	/// the iterator, which lowers its counter, so waiting batches can still finish.
	/// </summary>
	private void stopCoRoutine(TransitionType transitionType, int instanceId){
		Dictionary<int, List<IEnumerator>> animationDictionary = transitionDictionary[transitionType];
		if(animationDictionary.ContainsKey(instanceId)){
			foreach(IEnumerator animation in animationDictionary[instanceId]){
				StopCoroutine(animation);
				((IDisposable)animation).Dispose();
			}
			// Removing the entry lets the next storeAnimation for this id start an empty list.
			animationDictionary.Remove(instanceId);
		}
	}
}
