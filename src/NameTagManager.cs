/*
 * Shows a speaker name label, hiding its container when the name is empty.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class NameTagManager : MonoBehaviour
{
	public GameObject container;
	public TMP_Text label;

	public UnityEvent<string> onChangeName;

	public string LabelText {
		get => label.text;
		set {
			bool show = !string.IsNullOrEmpty(value);
			// Compared before assignment so onChangeName fires only when the text actually
			// changes, including a change to empty.
			bool nameChange = label.text != value;

			label.text = value;
			container.SetActive(show);

			if (nameChange) onChangeName.Invoke(value);
		}
	}

	public void SetLabelText(DefineSpeaker defineSpeaker) {
		LabelText = defineSpeaker.GetName();
	}
}
