/*
 * Contract for an ad backend that loads and plays standard and rewarded ads.
 */
namespace Alrafen.Ads
{
    public interface IAdProvider
    {


        bool IsAdLoaded();
        bool IsRewardedAdLoaded();

        void PlayAd();

        void PlayRewardedAd();

        void LoadAd();

        void LoadRewardedAd();

    }
}
