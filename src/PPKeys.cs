/// <summary>
/// The PlayerPrefs key names shared by the menu, the game and the ads.
/// </summary>
public static class PPKeys {
    public const string keyCoins = "coins";
    public const string keyHealth = "health";
    public const string keyBallSpeed = "ballSpeed";
    public const string keyAttackDelay = "attackDelay";
    public const string keyFirstRun = "firstRun";
    public const string keyBarrageDuration = "barrageDuration";
    public const string keyBallMass = "ballMass";
    public const string keySphereDuration = "sphereDuration";
    public const string keyPrices = "prices";
    public const string keyStatsLevels = "statsLevels";
}
