/*
 * On start, replaces the label's text with the StringRes text for that key.
 */
using UnityEngine;

public class TextInternational : MonoBehaviour
{
	public UILabel label;

	private void Start()
	{
		string text = this.label.text;
		this.label.text = StringRes.GetInternationalString(text);
	}

	private void Update()
	{
	}
}
