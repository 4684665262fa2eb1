/*
 * Tints the Text on this object and on its direct children while the button is pressed. Start
 * collects those Text components and parses the hex colors once. Pointer down applies the pressed
 * color, and pointer up or exit restores the normal one, so dragging off a held button also clears
 * the tint.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Globalization;

public class AndroidButton_Text : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler, IPointerExitHandler, IPointerUpHandler {
	public string hexNormalColor;
	public string hexHighlightedColor;
	public string hexPressedColor;
	Color normalColor;
	Color pressedColor;
	
	List<Text> texts = new List<Text>(); 
	
	void Start() {
		if (gameObject.GetComponent<Text>()) {
			texts.Add (gameObject.GetComponent<Text>());
		}
		
		// Only direct children are scanned, not deeper descendants.
		for (int i=0; i<transform.childCount; i++) {
			if (transform.GetChild(i).gameObject.GetComponent<Text>()!=null) {
				texts.Add(transform.GetChild(i).gameObject.GetComponent<Text>());
			}
		}
		
		// Colors are parsed once here, so later edits to the hex strings are not picked up.
		this.normalColor = this.HexToColor(this.hexNormalColor);
		this.pressedColor = this.HexToColor(this.hexPressedColor);
	}
	
	public void OnPointerEnter(PointerEventData eventData) {
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		for (int i=0; i<this.texts.Count; i++) {
			this.texts[i].GetComponent<Text>().color = this.normalColor;
		}
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		for (int i=0; i<this.texts.Count; i++) {
			this.texts[i].GetComponent<Text>().color = this.pressedColor;
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		for (int i=0; i<this.texts.Count; i++) {
			this.texts[i].GetComponent<Text>().color = this.normalColor;
		}
	}
	
	/// <summary>
	/// Reads RRGGBB or RRGGBBAA with no leading '#'. For example, "ff8000" gives r 255, g 128, b 0,
	/// with alpha defaulting to 255. Fewer than six characters, or non-hex digits, make Substring
	/// or byte.Parse throw.
	/// </summary>
	Color HexToColor(string hex)
	{
		byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
			byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		byte a = byte.Parse("ff", System.Globalization.NumberStyles.HexNumber);
		// Any length over six reads alpha from characters 6 and 7, so a seven-character string
		// throws.
		if (hex.Length > 6)
			{
			a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
		}
		
		return new Color32(r,g,b,a);
	}
}
