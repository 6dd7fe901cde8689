/// <summary>
/// The store's product ids. Each id is also the PlayerPrefs key that records the purchase.
/// </summary>
public static class AppConfigs
{
    public const string Iapid_Full = "comb_unlock_full";
    public const string Iapid_Tools = "comb_unlock_tools";
    public const string Iapid_Levels = "comb_unlock_levels";
    public const string Iapid_Ads = "comb_remove_ads";
}
