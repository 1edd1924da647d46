/// <summary>
/// Shared constants: a public key for in-app billing and the table of achievement ids, read by
/// index, whose empty entry at 0 lets each index match the achievement's place in the threshold
/// order.
/// </summary>
public class GameType
{
    public const string MyIAPPublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    // Achievement ids of Google Play, at 1..12 in the order of the click thresholds
    public static readonly string[] MyAchievements =
    {
        "",
        "YOUR_ACHIEVEMENT_ID_1CLICK",
        "YOUR_ACHIEVEMENT_ID_10CLICKS",
        "YOUR_ACHIEVEMENT_ID_50CLICKS",
        "YOUR_ACHIEVEMENT_ID_100CLICKS",
        "YOUR_ACHIEVEMENT_ID_250CLICKS",
        "YOUR_ACHIEVEMENT_ID_500CLICKS",
        "YOUR_ACHIEVEMENT_ID_750CLICKS",
        "YOUR_ACHIEVEMENT_ID_1000CLICKS",
        "YOUR_ACHIEVEMENT_ID_2000CLICKS",
        "YOUR_ACHIEVEMENT_ID_3000CLICKS",
        "YOUR_ACHIEVEMENT_ID_5000CLICKS",
        "YOUR_ACHIEVEMENT_ID_10000CLICKS"
    };
}
