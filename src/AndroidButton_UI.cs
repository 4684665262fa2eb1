/*
 * Tints an Image while it is pressed. The default colors are white at about quarter alpha when
 * idle and full white when pressed. Start takes the Image on this object, or failing that one in
 * its children, and parses both colors. Pointer down sets the pressed color, and pointer up,
 * pointer exit or ResetButton restore the normal one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Globalization;

public class AndroidButton_UI : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler {
	public Image image;
	public string hexNormalColor = "ffffff40";
	public string hexPressedColor = "ffffffff";
	public Color normalColor;
	Color pressedColor;
	
	public bool isEnter = false;
	
	void Start() {
		this.image = GetComponent<Image>();
		if(this.image == null) {
			this.image = GetComponentInChildren<Image>();
		}
		
		this.normalColor = this.HexToColor(this.hexNormalColor);
		this.pressedColor = this.HexToColor(this.hexPressedColor);
	}

	public void OnPointerEnter(PointerEventData eventData) {
		// With a finger still down, re-entering shows the pressed tint only when isEnter is set.
		// With no touch active, entering always shows the normal color.
		if(Input.touchCount > 0)	{
			if (this.isEnter) {
				this.image.color = this.pressedColor;
			}
		} else {
			this.image.color = this.normalColor;
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		this.image.color = this.normalColor;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		this.image.color = this.pressedColor;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		this.image.color = this.normalColor;
	}

	public void ResetButton()
	{
		// The null check lets this run safely before Start has found the Image.
		if (this.image != null) {
			this.image.color = this.normalColor;
		}
	}
	
	/// <summary>
	/// Same format as the text button, RRGGBB or RRGGBBAA. For example, "ffffff40" yields white
	/// with alpha 64.
	/// </summary>
	Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);
		if (hex.Length > 6)
		{
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		
		return new Color32(r,g,b,a);
	}
}
