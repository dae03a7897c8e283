/*
 * Caches one calendar row's child views for CalenderAdapter. It derives from Java.Lang.Object
 * because View.Tag stores Java objects.
 */
using System;
using Android.Views;
using Android.Widget;
using Java.Lang;


namespace Balance.Android.Adapters
{
	public class ViewHolder : Java.Lang.Object
	{

		public TextView time { get; set; }
		public TextView AmPm { get; set; }
		public TextView TxtScore { get; set; }
		public TextView TextViewTitle { get; set; }


		public LinearLayout NextButton { get; set; }
		public LinearLayout GrayContainer { get; set; }
		public ImageView ImageViewCategory { get; set; }
	}
}
