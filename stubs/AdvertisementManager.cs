// Stand-in for the ad service: no ads are shown; it only records that the banner is hidden.
public static class AdvertisementManager {
	public static bool isBannerHidden;

	public static void HideBanner() {
		isBannerHidden = true;
	}
}
