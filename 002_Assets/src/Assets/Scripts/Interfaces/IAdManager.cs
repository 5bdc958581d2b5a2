/*
 * Ad state query: whether a rewarded video is currently available to show.
 */
namespace Assets.Scripts.Interfaces
{
    public interface IAdManager
    {
        bool RewardedVideoAvailable { get; }
    }
}
