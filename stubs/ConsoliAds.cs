// Stand-in for the ad SDK that MainMenu calls: it holds the two store addresses and hands them out.
// No ads are shown.
namespace UnityEngine.Advertisements
{
    public class ConsoliAds
    {
        public static ConsoliAds Instance = new ConsoliAds();
        string rateUsURL = "https://play.example.com/store/apps/rate";
        string moreFunURL = "https://play.example.com/store/apps/developer";

        public string RateUsURL() => rateUsURL;
        public string MoreFunURL() => moreFunURL;
    }
}
