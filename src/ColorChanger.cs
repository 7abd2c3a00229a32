/*
 * Applies a wanted colour lazily. setColor only marks it dirty, and refresh, also run on enable,
 * swaps in the shared material that MaterialColorCache holds for that colour. Each instance
 * registers in a static map keyed by its GameObject's instance ID, so other code can find it
 * without GetComponent.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorChanger : MonoBehaviour
{

	private Renderer materialRenderer;
	public Color materialColor = Color.white;
	private bool hasColorChanged;


	public static Dictionary<int, ColorChanger> colorChangerCache = new Dictionary<int, ColorChanger> ();

	public void Awake ()
	{
		materialRenderer = GetComponent (typeof(Renderer)) as Renderer;
		addToCache ();
	}

	void addToCache ()
	{
		// Indexer assignment, so a repeated ID replaces the earlier entry instead of throwing.
		colorChangerCache [gameObject.GetInstanceID ()] = this;
	}
		

	public void setColor(Color newColor){
		if (materialColor.Equals (newColor) == false) {
			hasColorChanged = true;
			materialColor = newColor;
		}
	}

	public void refresh(){
		if (hasColorChanged) {
			// With no material for the colour the dirty flag is still cleared, so the renderer
			// keeps its old material until the colour changes again.
			if (MaterialColorCache.instance.colorToMaterial.ContainsKey (materialColor)) {
				materialRenderer.material = MaterialColorCache.instance.colorToMaterial [materialColor];
			}
			hasColorChanged = false;
		}

	}

	void OnEnable(){
		refresh ();
	}

	public static ColorChanger getColorChanger (int instanceID)
	{
		if (!colorChangerCache.ContainsKey (instanceID)) {
			return null;
		}
		return colorChangerCache [instanceID];
	}
}
