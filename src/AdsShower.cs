using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows the interstitial ad that camera_controller asks for after a crash.
/// </summary>
public class AdsShower : MonoBehaviour
{
    public string interstitialPlacement = "video";

    public void AdmobInter()
    {
        Advertisement.Show(interstitialPlacement);
    }
}
