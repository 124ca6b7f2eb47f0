/*
 * On click, asks the parent object to run a Hide method, and does nothing if there is no parent or
 * no receiver.
 */
using UnityEngine;

namespace IapExtension
{
	[RequireComponent(typeof(UIWidget))]
	public class AutoHideButton : MonoBehaviour
	{
		private void Awake()
		{
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void OnButtonClick()
		{
			if (base.transform.parent != null)
			{
				base.transform.parent.gameObject.SendMessage("Hide", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
