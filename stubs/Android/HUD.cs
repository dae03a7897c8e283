// Stand-in for AndHUD (a progress overlay): it only records whether the HUD is up.
using System;
using Android.Content;

namespace AndroidHUD
{
	public enum MaskType { None = 1, Clear, Black }

	public class AndHUD
	{
		internal bool up;

		public static AndHUD Shared { get; } = new AndHUD();

		public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true) => up = true;
		public void Dismiss(Context context = null) => up = false;
	}
}
