/*
 * Fills a UI Text with TextLocalization's string for key on enable and on start. An empty key
 * takes the label's current text, and an empty lookup leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLocalize : MonoBehaviour {
	
	public string key;
	Text label;
	
	public string value {
		set {
			if (!string.IsNullOrEmpty(value)) {
				label.text = value;
			}
		}
	}
	
	void Awake ()
	{
		label = GetComponent<Text>();
	}
	
	void OnEnable()
	{
		OnLocalize();
	}
	
	void Start ()
	{
		OnLocalize();
	}
	
	public void OnLocalize ()
	{
		if (string.IsNullOrEmpty(key))
			key = label.text;

		if (!string.IsNullOrEmpty(key)) {
			value = TextLocalization.Get(key);
		}
	}
}
