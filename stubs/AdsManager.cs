// Stand-in for the game's ad service, whose ad networks can't be reached here: each call writes one
// line that names the ad it would show.
using System;

public class AdsManager
{
    public static AdsManager Instance { get; } = new AdsManager();

    void Show(string ad) => Console.WriteLine("ad: " + ad);

    public void ShowInterstitial() => Show("interstitial");
    public void ShowSmartBannerAtBottom() => Show("banner");
    public void HideBanner() => Show("banner hidden");
    public void ShowUnityRewardedAdd() => Show("rewarded");
    public void Level_Exit_CB_Unity_Admob() => Show("exit");
    public void Level_Clear_CB_Unity_Admob() => Show("level clear");
    public void Level_Fail_CB_Unity_Admob() => Show("level fail");
    public void Level_Pause_Unity_CB_Admob() => Show("pause");
    public void Level_Selection_Admob_Unity_CB() => Show("level selection");
}
