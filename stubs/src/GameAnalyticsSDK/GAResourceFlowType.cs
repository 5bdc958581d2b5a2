// Stand-in for GameAnalyticsSDK.GAResourceFlowType.
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0,
        Source = 1,
        Sink = 2
    }
}
