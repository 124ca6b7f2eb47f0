/*
 * Forwards an exit click to the shared ShopChargeManager's ExitGame.
 */
using UnityEngine;

namespace IapExtension
{
	public class ExitButton : MonoBehaviour
	{
		public void OnExitClick()
		{
			Singleton<ShopChargeManager>.Instance.ExitGame();
		}
	}
}
