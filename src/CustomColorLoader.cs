using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds a CustomColor for each colour set in the scene, in order, and gives each its matching
/// colours: one string of colour indices a colour, separated by commas.
/// </summary>
public class CustomColorLoader : MonoBehaviour {
	public static CustomColorLoader instance;
	public List<Color> colors;
	public List<string> matchingColors;

	void Awake () {
		if(instance == null) {
			instance = this;
			List<CustomColor> customColors = new List<CustomColor>(colors.Count);
			foreach(Color color in colors) {
				customColors.Add(new CustomColor(color));
			}
			for(int i = 0; i < customColors.Count; i++) {
				List<int> indices = new List<int>();
				foreach(string index in matchingColors[i].Split(Constants.comma)) {
					indices.Add(int.Parse(index));
				}
				customColors[i].addMatchingColors(indices);
			}
			DontDestroyOnLoad(gameObject);
		}
	}
}
