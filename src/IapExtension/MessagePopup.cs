/*
 * Popup with an optional message label. Both Configure overloads do nothing when no label is
 * assigned, and closing uses the base scale-down hide.
 */
using UnityEngine;

namespace IapExtension
{
	public class MessagePopup : PopupBase
	{
		public void Configure(string message)
		{
			if (this.messageLabel != null)
			{
				this.messageLabel.text = message;
			}
		}

		public void Configure(string message, int fontSize, Color color)
		{
			if (this.messageLabel != null)
			{
				this.messageLabel.text = message;
				this.messageLabel.color = color;
				this.messageLabel.fontSize = fontSize;
			}
		}

		public void OnCloseButtonClicked()
		{
			this.Hide();
		}

		public new void Hide()
		{
			base.Hide();
		}

		public UILabel messageLabel;

		public UIButton closeButton;
	}
}
