/*
 * Yes calls ShopChargeManager.TrueExitGame, and no closes the popup with PopupBase's scale-down
 * Hide.
 */
namespace IapExtension
{
	public class ExitPopup : PopupBase
	{
		public UIButton yesButton;

		public UIButton noButton;

		public void OnYesButtonClick()
		{
			Singleton<ShopChargeManager>.Instance.TrueExitGame();
		}

		public void OnNoButtonClick()
		{
			base.Hide();
		}
	}
}
