// Stand-in for the ConsoliAds ad service: not rebuilt; it prints the ad place asked for and shows nothing.
public class ConsoliAds
{
	public static ConsoliAds Instance = new ConsoliAds();

	public void ShowAd(int place)
	{
		System.Console.WriteLine("ad: place " + place);
	}
}
