/*
 * Native ad kinds; CustomTemplate is the only one and is zero, the default.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate = 0
    }
}
