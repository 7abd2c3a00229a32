/*
 * Static helpers shared by gameplay scripts: they turn a swipe into a direction from its angle, do
 * vector and colour maths with tolerance checks, and find tagged children in a hierarchy. They
 * also do long arithmetic that refuses inexact division and step a WorldDifficulty up or down. A
 * dictionary is saved by turning it into a JSON string and wrapping that string with
 * BinaryFormatter. convertByteArrayToMap reverses this by reading the string record back with
 * readSerializedString and parsing the JSON.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GAMiniJSON;
using System.Collections.Generic;
/**
 * This class will contain the helper objects 
 * used across different files
 **/
public class Helpers{
	/// <summary>
	/// The angle is measured from initialPosition to finalPosition in degrees and sorted into four
	/// ranges. For example, (0,0) to (1,1) gives 45 and so Up. (0,0) to (-1,-1) gives -135, which
	/// resolveRotation turns into 225, the inclusive top of the Left range.
	/// </summary>
	public static TouchDirection getDirection(Vector2 initialPosition, Vector2 finalPosition, float? angle = null){
		// The angle is computed and normalized only when the caller passes none. A supplied angle
		// is compared as given, so -10 falls through to the Right range.
		if(angle == null) {
			angle = getAngle(finalPosition, initialPosition);
			angle = resolveRotation((float) angle);
		}
		if(angle > 30 && angle <= 150) return TouchDirection.Up;
		if(angle > 150 && angle <= 225) return TouchDirection.Left;
		if(angle > 225 && angle <= 315) return TouchDirection.Down;
		if(angle > 315 || angle <= 30) return TouchDirection.Right;
		// The four ranges cover every value except NaN, so only a NaN angle reaches this line.
		return TouchDirection.None;
	}

	public static float resolveRotation(float angle) {
		// Atan2 yields values in (-180, 180], so adding 360 once is enough to map them into [0,
		// 360).
		if(angle < 0) angle += 360;
		return angle;
	}
	public static Vector2 getVelocity(Vector2 initialPosition, Vector2 finalPosition, double time){
		// This is displacement per unit of time on each axis. A time of zero gives infinite or NaN
		// components, because double division does not throw.
		return new Vector2 ((float)((finalPosition.x-initialPosition.x)/time),(float)((finalPosition.y-initialPosition.y)/time));
	}
	public static float getAngle(Vector3 toAngle, Vector3 fromAngle){
		float dx = toAngle.x - fromAngle.x; 
		float dy = toAngle.y - fromAngle.y;
		float inRads = Mathf.Atan2(dy, dx);
		return inRads * Mathf.Rad2Deg;
	}
	public static double getCurrentEpochTime() {
		// Gives fractional seconds since the Unix epoch, taken from the UTC clock.
		return (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static Vector3 addConstantToVector(Vector3 original, float constant) {
		// Only x and y are shifted. z is kept unchanged.
		return new Vector3(original.x + constant, original.y + constant, original.z);
	}
	public static float getDistanceMagnitude(Vector2 a, Vector2 b) {
		return (new Vector2(a.x-b.x, a.y-b.y)).magnitude;
	}
	public static SpriteRenderer getSpriteRendererWithTag(GameObject parent, string tag){
		// Unity's GetComponentsInChildren also includes the parent's own renderer and by default
		// skips inactive objects. The first tagged match in that order wins, and null means there
		// was no match.
		SpriteRenderer[] spriteRenderers = parent.GetComponentsInChildren<SpriteRenderer>();
		foreach(SpriteRenderer spriteRenderer in spriteRenderers){
			if(spriteRenderer.CompareTag(tag)){
				return spriteRenderer;
			}
		}
		return null;
	}
	public static List<SpriteRenderer> getSpriteRenderersWithTag(GameObject parent, string tag){
		SpriteRenderer[] spriteRenderers = parent.GetComponentsInChildren<SpriteRenderer>();
		List<SpriteRenderer> retSpriteRenderers = new List<SpriteRenderer> (spriteRenderers.Length);
		foreach(SpriteRenderer spriteRenderer in spriteRenderers){
			if(spriteRenderer.CompareTag(tag)){
				retSpriteRenderers.Add(spriteRenderer);
			}
		}
		return retSpriteRenderers;
	}
	public static List<GameObject> getChildGameObjectsWithTag(GameObject parent, string tag, bool includeInactive = false){
		
		List<GameObject> childGameObjects = new List<GameObject> (31); //No world cannot have more than 31 child game objects;CHECKED
		// Every GameObject has a Transform, so this walks the parent and all its descendants. A
		// tagged parent is therefore returned as well.
		Component[] components = parent.GetComponentsInChildren (typeof(Transform), includeInactive);
		foreach(Component component in components){
			if(component.CompareTag (tag)) {
				childGameObjects.Add (component.gameObject);
			}
		}
		return childGameObjects;
	}

	public static bool areApproximatelyEqual(Color a, Color b, float approximateThreshold){
		// Each channel may differ by up to the threshold inclusive. With a threshold of 0.04,
		// alphas 0.5 and 0.54 still count as equal, while a gap of 0.05 on any channel gives
		// false.
		if(a.a - b.a > approximateThreshold || a.a - b.a < -approximateThreshold) {
			return false;
		}
		if(a.r - b.r > approximateThreshold || a.r - b.r < -approximateThreshold) {
			return false;
		}
		if(a.b - b.b > approximateThreshold || a.b - b.b < -approximateThreshold) {
			return false;
		}
		if(a.g - b.g > approximateThreshold || a.g - b.g < -approximateThreshold) {
			return false;
		}
		return true;
	}
	public static bool areApproximatelyEqual(Vector3 a, Vector3 b, float approximateThreshold){
		if(a.x - b.x > approximateThreshold || a.x - b.x < -approximateThreshold) {
			return false;
		}
		if(a.y - b.y > approximateThreshold || a.y - b.y < -approximateThreshold) {
			return false;
		}
		if(a.z - b.z > approximateThreshold || a.z - b.z < -approximateThreshold) {
			return false;
		}
		return true;
	}
	public static bool areApproximatelyEqual(long a, long b, float approximateThreshold) {
		// The long difference is compared as a float, and the bound is inclusive on both sides.
		return !(a - b > approximateThreshold || a - b < -approximateThreshold);
	}
	public static long divide(long number, long divisor) {
		// The method returns only exact quotients. 12/4 returns 3, while 10/4 or any divisor of 0
		// throws a UnityException.
		if(divisor == 0 || number % divisor != 0) {
			throw new UnityException("Not an integer after division");
		}else {
			return number / divisor;
		}
	}
	public static long multiply(long number, long multiplier) {
		return number * multiplier;
	}
	public static long add(long number, long adder) {
		return number + adder;
	}
	public static long subtract(long number, long subtracter) {
		return number - subtracter;
	}
	public static bool isNumber(string value){
		// A value passes only if int.Parse accepts it. " 12 " passes because surrounding spaces
		// are allowed. "12.5" and values beyond the int range make Parse throw, so they give
		// false.
		if(string.IsNullOrEmpty(value)){
			return false;
		}
		try {
			int.Parse(value);
			return true;
		}catch(Exception e){
			return false;
		}
	}

	public static byte[] convertMapToByteArray(IDictionary map) {
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();
		try {
			// The map is first turned into JSON, and only the resulting string goes through
			// BinaryFormatter. The stored bytes are therefore one serialized string.
			string jsonString = Json.Serialize(map);
			binaryFormatter.Serialize(memoryStream, jsonString);
			return memoryStream.ToArray();
		}catch(UnityException e) {
			Debug.LogError(e.Message);
			return null;
		}finally {
			memoryStream.Close();
		}
	}

	public static IDictionary convertByteArrayToMap(byte[] data) {
		MemoryStream memoryStream = new MemoryStream();
		
		// The input bytes are copied and the stream is rewound to the start so the reader begins
		// at the first record. The data must not be null, or data.Length throws.
		memoryStream.Write(data, 0, data.Length);
		memoryStream.Seek(0, SeekOrigin.Begin);
		
		try {
			String jsonString = readSerializedString(memoryStream);
			if ( jsonString == null ) {
				Debug.LogError("Deserialized data is null");
				return null;
			}
			
			// A JSON value that is not an object makes the "as" cast give null, and that null is
			// returned. A SerializationException from readSerializedString is not caught here.
			IDictionary json = Json.Deserialize(jsonString) as IDictionary;
			return json;
		}catch(System.InvalidCastException e) {
			Debug.LogError(e.Message);
			return null;
		}finally {
			memoryStream.Close();
		}
	}

	// Reads the single string written by BinaryFormatter in convertMapToByteArray:
	// a header record, one string record and the end marker.
	private static string readSerializedString(Stream stream) {
		BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.UTF8);
		// Each expected marker byte is checked in turn, and a mismatch throws
		// SerializationException.
		if(reader.ReadByte() != 0) {
			throw new SerializationException("Unexpected header record");
		}
		if(reader.ReadBytes(16).Length != 16) {
			throw new SerializationException("Truncated header record");
		}
		if(reader.ReadByte() != 6) {
			throw new SerializationException("Unexpected record type");
		}
		// An Int32 is read and discarded before the string. BinaryReader.ReadString then reads a
		// length-prefixed UTF-8 string.
		reader.ReadInt32();
		return reader.ReadString();
	}

	public static WorldDifficulty? getPreviousDifficulty(WorldDifficulty difficulty) {
		// The enum is stepped by adding or subtracting one from its underlying integer. Null marks
		// that VERYLOW (here) or VERYHIGH (below) has no neighbour in that direction.
		if(difficulty.Equals(WorldDifficulty.VERYLOW)) {
			return null;
		}else {
			int difficultyIndex = (int) difficulty;
			return (WorldDifficulty)(difficultyIndex - 1);
		}
	}

	public static WorldDifficulty? getNextDifficulty(WorldDifficulty difficulty) {
		if(difficulty.Equals(WorldDifficulty.VERYHIGH)) {
			return null;
		}else {
			int difficultyIndex = (int) difficulty;
			return (WorldDifficulty)(difficultyIndex + 1);
		}
	}
}
