/*
 * Ad gender values with explicit numbers; Unknown is zero, the enum default.
 */
namespace GoogleMobileAds.Api
{
    public enum Gender
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
