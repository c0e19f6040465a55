/*
 * Event argument types for ad callbacks: one carries a failure message, and the other carries a
 * custom native template ad.
 */
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {
        }
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
        public CustomNativeEventArgs() { }

        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
