/*
 * Drives the home screen once preloading finishes. The cover shade fades out while Init wires
 * every button to one press handler, holds the Spine animation still for a second, plays the intro
 * clip once, then loops the idle clip and pops in the play button. While enabled, it freezes game
 * time during a full-screen ad and restores it when the ad closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Spine.Unity;
using DG.Tweening;

public class HomeUIController : MonoBehaviour
{
    public Image shade;
    [Header("Animation")]
    public SkeletonAnimation animation;
    [Header("Btn")]
    public GameObject btnPlay;
    public GameObject btnShop;
    public GameObject btnRateUs;
    public GameObject btnPrivacy;
    public GameObject btnReset;
    /// <summary>
    /// Gates every button press. It is false until the intro animation completes, and clickPlay
    /// sets it false again so repeated taps cannot start the scene change twice.
    /// </summary>
    bool m_clickEnable;
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the plugin singleton from holding
    /// handlers of a disabled or destroyed controller.
    /// </summary>
    private void OnEnable()
    {
        PluginManager.Instance.OnAdsShowHandler += OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemove;
    }


    private void OnDisable()
    {
        PluginManager.Instance.OnAdsShowHandler -= OnAdsShow;
        PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemove;
    }

    void OnAdsShow(AdType adType)
    {
        if(adType == AdType.FullAds)
        {
            // A time scale of 0 stops scaled time, so scaled-time waits and tweens pause behind
            // the ad until OnAdsRemove sets it back to 1.
            Time.timeScale = 0;
        }
    }

    void OnAdsRemove(AdType adType)
    {
        if (adType == AdType.FullAds)
        {
            Time.timeScale = 1;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        PreLoadResourcesManager.Instance.StartPreLoad(()=> {

            shade.DOFade(0, 0.2f).OnComplete(() =>
            {
                shade.gameObject.SetActive(false);
            });
            StartCoroutine(Init());
        });
    }

    IEnumerator Init()
    {
        initBtns();
        // Time scale 0 freezes the Spine state so the first pose holds during the one-second wait.
        // The play button stays hidden until the intro clip finishes.
        animation.state.TimeScale = 0;
        btnPlay.SetActive(false);
        yield return new WaitForSeconds(1);
        animation.state.TimeScale = 1;
        // The intro clip plays once. Its Complete callback clears the track, loops the idle clip
        // and only then enables presses through showPlayBtn.
        animation.state.SetAnimation(0, "juqing", false).Complete += (trackEntry) =>
        {
            animation.state.ClearTracks();
            animation.state.SetAnimation(0, "daiji", true);
            showPlayBtn();
        };
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1.0f, 2.3f);
        AudioManager.Instance.PlaySoundEffect("LvHome/logohit", 1.0f, 4.8f);
        AudioManager.Instance.PlaySoundEffect("LvHome/0245logo", 1.0f, 2.7f);
        AudioManager.Instance.PlaySoundEffect("LvHome/heartbroken", 1.0f, 4.6f);
    }
    void initBtns()
    {
        EventTriggerListener.Get(btnShop).OnDown += OnClickButton;
        EventTriggerListener.Get(btnRateUs).OnDown += OnClickButton;
        EventTriggerListener.Get(btnPrivacy).OnDown += OnClickButton;
        EventTriggerListener.Get(btnReset).OnDown += OnClickButton;
        EventTriggerListener.Get(btnPlay).OnDown += OnClickButton;
    }

    void showPlayBtn()
    {
        m_clickEnable = true;
        btnPlay.SetActive(true);
        btnPlay.transform.localScale = Vector3.zero;
        btnPlay.transform.DOScale(1, 0.5f);
    }

    void OnClickButton(GameObject go, PointerEventData eventData)
    {
        if(!m_clickEnable || !enabled)
        {
            return;
        }

        // Buttons are told apart by GameObject name, so renaming one in the scene stops its
        // action. Names not listed fall through with no effect.
        switch (go.name)
        {
            case "btn_shop":
                clickShop();
                break;
            case "btn_rateus":
                clickRateUs();
                break;
            case "btn_privacy":
                clickPrivacy();
                break;
            case "btn_reset":
                clickReset();
                break;
            case "btn_play":
                clickPlay(go,eventData);
                break;

        }
    }

    void clickPlay(GameObject go, PointerEventData eventData)
    {
        m_clickEnable = false;
        AudioManager.Instance.PlaySoundEffect("LvHome/femaleplaybutton", 1.0f, 0.1f);
        GameObject particle = GameObject.Instantiate(Resources.Load<GameObject>("particles_play_button"));
        // Parenting with worldPositionStays false and then setting the world position puts the
        // particle burst on the pressed button inside the UI canvas.
        particle.transform.SetParent(GameObject.Find("Level/CanvasUI").transform, false);
        particle.transform.position = go.transform.position;
       
        MySceneManager.Instance.replaceSceneNoAds("StoryPage", true, 1.6f);
    }

    void clickShop()
    {
        ShopController.ShowShop(GameObject.Find("TopCanvas").transform);
    }

    void clickRateUs()
    {
        RateUS.ShowRateUS(GameObject.Find("TopCanvas").transform, RateUS.RateUSType.ByAuto);
    }

    void clickPrivacy()
    {
        Application.OpenURL("http://www.jaldavel.example/privacy-policy/");
    }

    void clickReset()
    {
        ConfirmPopUpController dlg = ConfirmPopUpController.CreateAlert();
        dlg.Show("Are you sure you want to reset the game?", (reset) => {
            if (reset)
            {
                // Only when the player confirms, this calls completeLevel with 0 for levels 1
                // through 5 and then sets the highest available id back to 1.
                for (int i = 1; i < 6; i++)
                {
                    GameData.Instance.completeLevel(i, 0);
                }
                GameData.Instance.setMaxAvailableId(1);
            }
        });
    }
}
