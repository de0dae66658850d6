/*
 * Wraps Unity Ads for the game. Awake starts the service with a per-platform game ID, and two show
 * methods play either a plain video or a rewarded video. Both start WaitForAd, which freezes
 * Time.timeScale until the ad stops showing. The rewarded path reports back through the public
 * finished flag and by writing rewarded on gm, and GameManager polls both in its Update; the plain
 * path only logs its outcome.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdController : MonoBehaviour {

    [SerializeField] private string gameID;
    /// <summary>
    /// Cleared at the start of every show and set only by the rewarded callback; GameManager reads
    /// true as the rewarded ad being over.
    /// </summary>
    public bool finished = false;

    public GameManager gm;

    void Awake()
    {
        //Ads Test Running
        if (Application.platform == RuntimePlatform.Android)
        {
            gameID = "YOUR_ANDROID_GAME_ID";
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            gameID = "YOUR_IOS_GAME_ID";
        }
        else
        {
            gameID = "YOUR_ANDROID_GAME_ID";
        }

        //Start Ad Service
        Advertisement.Initialize(gameID, true);
        finished = false;
    }

	public void ShowNormalAd()
    {
        
        finished = false;
        // StartCoroutine runs WaitForAd up to its first yield right here, before Show, so the
        // freeze happens even when no ad is ready; in that case it lifts again on the next frame.
        StartCoroutine(WaitForAd());
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhandler;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("video", options);
        }
    }

    public void ShowRewardedAd()
    {
        finished = false;
        StartCoroutine(WaitForAd());
        ShowOptions options = new ShowOptions();
        options.resultCallback = RewardedAdCallbackhandler;

        if (Advertisement.IsReady())
        {
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            RewardedAdCallbackhandler(ShowResult.Failed);
        }
    }

    /// <summary>
    /// Callback for the plain video; it only logs and leaves finished untouched.
    /// </summary>
    void AdCallbackhandler(ShowResult result)
    {
        print(result);
        switch (result)
        {
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                break;
        }
    }

    /// <summary>
    /// Every outcome sets finished, so GameManager's wait ends even on a failure or skip; no ad
    /// ready counts as a failure. Only Finished grants the reward.
    /// </summary>
    void RewardedAdCallbackhandler(ShowResult result)
    {
        print(result);
        switch (result)
        {
            case ShowResult.Failed:
                Debug.Log("I swear this has never happened to me before");
                finished = true;
                gm.rewarded = false;
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                finished = true;
                gm.rewarded = false;
                break;
            case ShowResult.Finished:
                Debug.Log("Ad Finished. Rewarding player...");
                finished = true;
                gm.rewarded = true;
                break;
        }
    }

    IEnumerator WaitForAd()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;

        // Waits one frame because this first runs inside the show methods before Show is called,
        // so isShowing would still read false here.
        yield return null;

        // Polls with yield null rather than WaitForSeconds, since scaled waits would not elapse
        // while timeScale is 0.
        while (Advertisement.isShowing)
            yield return null;

        // Restores the scale saved on entry, which may be 0 if the game was already paused, rather
        // than forcing 1.
        Time.timeScale = currentTimeScale;
    }    
}
