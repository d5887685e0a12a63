/*
 * Switches a rewarded-video button between two looks. When the ad service reports a rewarded ad
 * ready, the video background, text and button are shown and the not-available background and text
 * hidden; otherwise the reverse. Only CheckVideo changes these objects, so the view holds until it
 * is called again.
 */
using UnityEngine;

public class ButtonVideo : MonoBehaviour {
    [SerializeField]
    private GameObject bgNotVideo;
    [SerializeField]
    private GameObject bgVideo;
    [SerializeField]
    private GameObject button;
    [SerializeField]
    private GameObject textVideo;
    [SerializeField]
    private GameObject textNotVideo;

    private GuiStore guiStore;

	// Use this for initialization
	void Start () {
	
	}

    public void CheckVideo()
    {
        if (BxAds.GetInstance().IsRewardedAdAvailableToShow())
        {
            bgVideo.SetActive(true);
            textVideo.SetActive(true);
            button.SetActive(true);
            bgNotVideo.SetActive(false);
            textNotVideo.SetActive(false);
        }
        else
        {
            bgNotVideo.SetActive(true);
            textNotVideo.SetActive(true);
            bgVideo.SetActive(false);
            textVideo.SetActive(false);
            button.SetActive(false);
        }
    }
}
