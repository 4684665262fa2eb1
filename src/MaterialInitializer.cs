/*
 * Sets the first material's alpha at start, endAlpha when the named flag equals flagValue and
 * startAlpha otherwise, keeping its RGB.
 */
using UnityEngine;

public class MaterialInitializer : MonoBehaviour {
    public string flagName;
    public int flagValue;
    public float startAlpha;
    public float endAlpha;

	// Use this for initialization
	void Start () {
        Color c = gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].color;

        if (SingletonMonoBehaviour<FlagManager>.Instance.flags[flagName] == flagValue) {
            // The change is made on the shared material, so every renderer using that material
            // gets the same alpha.
            gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(c.r, c.g, c.b, endAlpha));
        }
        else {
            gameObject.GetComponent<MeshRenderer>().sharedMaterials[0].SetColor("_Color", new Color(c.r, c.g, c.b, startAlpha));
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
