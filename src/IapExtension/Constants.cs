/*
 * Builds resource paths under IapExtensionPlatformRes for the CMGC platform, plus a popup prefab
 * folder and two format strings whose {0} is filled in by callers.
 */
namespace IapExtension
{
	/// <summary>
	/// Resource paths all embed SP_NAME.
	/// </summary>
	public static class Constants
	{
		public const string SP_NAME = "CMGC";

		public static readonly string PATH_IAPDATA = string.Format("IapExtensionPlatformRes/{0}/IapData", SP_NAME);

		public static readonly string PATH_GAMECONFIG = string.Format("IapExtensionPlatformRes/{0}/GameConfig", SP_NAME);

		/// <summary>
		/// Folder paths end with a slash so that a file name can be appended directly.
		/// </summary>
		public static readonly string PATH_PRODUCT_ICON = string.Format("IapExtensionPlatformRes/{0}/ProductIcons/", SP_NAME);

		public static readonly string PATH_THEMES = string.Format("IapExtensionPlatformRes/{0}/Themes/", SP_NAME);

		public const string PATH_POPUPS = "IapExtension/Prefabs/Popups/";

		public const string STRING_TIME_LEFT = "剩余{0}天";

		public const string STRING_BUY_RECHARGE = "宝石不足请充值\n\n每小时还有宝石奖励哦!\n\n距离下次奖励还有:\n\n{0}";
	}
}
