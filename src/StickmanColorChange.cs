/*
 * Tints or hides stick-textured images under a transform using one color. In the editor it also
 * reapplies to itself whenever inspector values change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class StickmanColorChange : MonoBehaviour {
    public int order;
    public Color color;
    public bool validate;

	void Start () {
		
	}

	void OnValidate () {
		if (Application.isEditor) {
			ApplyColor(transform);
		}
	}

	public void ApplyColor(Transform archer){
		Image[] images = archer.GetComponentsInChildren<Image>(true);
		// Only images whose main texture is named "stick" or "stickround" are touched. A color
		// with zero alpha disables them instead of tinting.
		foreach(Image image in images.Where(img => img.mainTexture != null && (img.mainTexture.name.Equals("stickround") || img.mainTexture.name.Equals("stick")))){
			if (color.a == 0)
			{
				image.enabled = false;
			} else {
				image.enabled = true;
				image.color = color;
			}
		}
	}
}
