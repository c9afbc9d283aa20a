// Stands in for the ad network behind AdsBehaviour: a campaign loads a few seconds after the scene
// starts and again after each ad shown. Showing an ad only prints a line; it grants nothing.
using UnityEngine;

public class AdsBehaviour : MonoBehaviour
{
    public float loadSeconds = 3;
    bool campaignReady;

    void Start()
    {
        Invoke("CampaignLoaded", loadSeconds);
    }

    void CampaignLoaded()
    {
        campaignReady = true;
    }

    public bool AnyCampingIsReady()
    {
        return campaignReady;
    }

    public void ShowAds(bool video, bool rewarded)
    {
        Debug.Log("Ad shown");
        campaignReady = false;
        Invoke("CampaignLoaded", loadSeconds);
    }
}
