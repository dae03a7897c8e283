/*
 * Shows a title-less, portrait-only screen whose content is entirely a SituationFragment placed
 * into the content_main container.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using AndroidHUD;
using ApiLayer;
using Android.Views;
using Android.Widget;
using Android.Content;

namespace Balance.Android.Acitivities
{
    [Activity(ScreenOrientation=ScreenOrientation.Portrait)]
    public class CurrentSituationActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The title bar is dropped before base.OnCreate and SetContentView, because window
            // features must be requested before content is added.
            this.RequestWindowFeature(WindowFeatures.NoTitle);
            base.OnCreate(savedInstanceState);
            
            SetContentView(Resource.Layout.mainCurrentSituation);

            FragmentHelper.Replace(this, new SituationFragment(),"content_main");
        }
    }

}
