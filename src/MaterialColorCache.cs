/*
 * Fills colorToMaterial by pairing each colour from CustomColorLoader with the material at the
 * same index. colorMaterials needs at least as many entries as there are colours, and a repeated
 * colour keeps the later material.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialColorCache : MonoBehaviour {
	public static MaterialColorCache instance;
	public List<Material> colorMaterials;
	public Dictionary<Color, Material> colorToMaterial = new Dictionary<Color, Material>(); //Size unknown for now, accessed as a singleton

	void Awake () {
		if(instance == null) {
			instance = this;
			List<Color> colors = CustomColorLoader.instance.colors;
			for(int i=0;i<colors.Count;i++){
				colorToMaterial[colors[i]] = colorMaterials[i];
			}
		}
	}
}
