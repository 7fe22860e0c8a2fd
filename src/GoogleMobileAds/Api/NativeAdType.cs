/*
 * Lists native ad kinds; custom template is the only one.
 */
namespace GoogleMobileAds.Api
{
    public enum NativeAdType
    {
        CustomTemplate
    }
}
