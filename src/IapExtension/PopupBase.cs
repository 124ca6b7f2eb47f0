/*
 * Scale animation lifecycle for popups: enabling the object runs Show, which grows it from 0.1 to
 * 0.9 over 0.3 seconds. Hide shrinks it to zero before deactivating it. Each finished tween raises
 * the matching event with the popup as sender.
 */
using System;
using UnityEngine;

namespace IapExtension
{
	public abstract class PopupBase : MonoBehaviour
	{
		public event PopupBase.OnPopupFinishedShowingCallback OnPopupFinishedShowingEvent;

		public event PopupBase.OnPopupFinishedHidingCallback OnPopupFinishedHidingEvent;

		public void OnEnable()
		{
			// Any reactivation, including NGUITools.SetActive by callers, replays the show
			// animation.
			this.Show();
		}

		public virtual void Show()
		{
			base.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
			TweenScale.Begin(base.gameObject, 0.3f, new Vector3(0.9f, 0.9f, 0.9f)).SetOnFinished(delegate()
			{
				this.OnPopupFinishedShowing();
			});
		}

		public virtual void Hide()
		{
			TweenScale.Begin(base.gameObject, 0.3f, Vector3.zero).SetOnFinished(delegate()
			{
				NGUITools.SetActive(base.gameObject, false);
				base.transform.localScale = Vector3.one;
				this.OnPopupFinishedHiding();
			});
		}

		protected virtual void OnPopupFinishedShowing()
		{
			if (this.OnPopupFinishedShowingEvent != null)
			{
				// A throwing handler is logged, and it stops any later handlers in the same
				// multicast call.
				try
				{
					this.OnPopupFinishedShowingEvent(this);
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}

		protected virtual void OnPopupFinishedHiding()
		{
			if (this.OnPopupFinishedHidingEvent != null)
			{
				try
				{
					this.OnPopupFinishedHidingEvent(this);
				}
				catch (Exception exception)
				{
					Debug.LogException(exception);
				}
			}
		}

		public delegate void OnPopupFinishedHidingCallback(object sender);

		public delegate void OnPopupFinishedShowingCallback(object sender);
	}
}
