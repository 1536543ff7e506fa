using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DailyMissionFrame : MonoBehaviour {

    public Color[] buttonStateColors;
    public Color[] buttonStateSecondColors;

    public DailyMissionType type;

    public DailyMissionFrameState myStateEditorDebug;
    public GameObject[] stateObjects;

    public GameObject rewardObject;

    public enum DailyMissionFrameState {
        todo = 0,
        finished,
        collected
    }

    public enum DailyMissionType {
        useCoins = 0,
        getKeys,
        openLuckybox,
        buySkin
    }

    private Transform trans;
    /// <summary>
    /// Indexed by DailyMissionType: useCoins gives 4 gold keys, getKeys 6, openLuckybox 10 and
    /// buySkin 45.
    /// </summary>
    private int[] rewardInGoldenKeys = new int[] { 4, 6, 10, 45 };
    /// <summary>
    /// These are the counter targets, in the same order as DailyMissionType, so useCoins needs 8.
    /// </summary>
    private int[] triggerCounterValue = new int[] { 8, 3, 5, 1 };
    private Text buttonMissionProgress;
    private Image frameBg;
    private Image progressFill;
    private Image progressFillBg;

    public Image[] colorObjects;
    public Image[] secondColorObjects;

    /// <summary>
    /// This guard lets UpdateView run Awake by hand, before Unity has called it, without the setup
    /// running twice.
    /// </summary>
    private bool awaked;

    DailyMissionFrameState myState
    {
        get
        {
            return (DailyMissionFrameState)GameDataManager.PlayerPrefsGetInt(type + "S", 0, false, true);
        }
        set
        {
            myStateEditorDebug = value;

            GameDataManager.PlayerPrefsSetInt(type + "S", (int)value, false);
        }
    }

    int count
    {
        get
        {
            return GameDataManager.PlayerPrefsGetInt(type + "Count", 0, false, true);
        }
        set
        {         
            GameDataManager.PlayerPrefsSetInt(type + "Count", value, false);
        }
    }

    DailyMissionFrameState GetState(MissionsManager.ActiveMission mission)
    {
        // Collected is checked before done, so a mission that is both counts as collected.
        if(mission.isCollected)
        {
            return DailyMissionFrameState.collected;
        }
        if(mission.isDone)
        {
            return DailyMissionFrameState.finished;
        }
        return DailyMissionFrameState.todo;
    }

    void Awake()
    {
        if (awaked) return;
        awaked = true;

        trans = transform;
        // These children are looked up by name. If one is missing, its field stays null, and
        // UpdateView then dereferences it.
        Transform progress = trans.Find("TxtProgress");
        if (progress != null)
        {
            buttonMissionProgress = progress.GetComponent<Text>();
        }

        progress = null;
        progress = trans.Find("ProgressFill");
        if (progress != null)
        {
            progressFill = progress.GetComponent<Image>();
        }

        progress = null;
        progress = trans.Find("ProgressBg");
        if (progress != null)
        {
            progressFillBg = progress.GetComponent<Image>();
        }

        frameBg = GetComponent<Image>();
    }

    public void UpdateView(DailyMissionFrameState newState)
    {
        if (!awaked)Awake();
        
        myState = newState;
        UpdateView();
    }

    public void UpdateView()
    {
        if (!awaked) Awake();

        // buttonStateColors, buttonStateSecondColors and stateObjects are all indexed by the
        // state's enum value, so each one needs at least three entries.
        for (int i = 0; i < colorObjects.Length; i++)
        {
            colorObjects[i].color = buttonStateColors[(int)myState];
        }

        for (int i = 0; i < secondColorObjects.Length; i++)
        {
            secondColorObjects[i].color = buttonStateSecondColors[(int)myState];
        }

        for (int i = 0; i < stateObjects.Length; i++)
        {
            stateObjects[i].SetActive(i == (int)myState);
        }

        switch (myState)
        {
            case DailyMissionFrameState.todo:
                
                if(rewardObject != null)
                {
                    rewardObject.SetActive(true);
                }

                progressFill.fillAmount = GetProgress();
                progressFillBg.enabled = true;
                break;

            case DailyMissionFrameState.finished:
                if (rewardObject != null)
                {
                    rewardObject.SetActive(true);
                }

                progressFill.fillAmount = GetProgress();
                progressFillBg.enabled = true;
               
                break;

            case DailyMissionFrameState.collected:
                if (rewardObject != null)
                {
                    rewardObject.SetActive(false);
                }

                // A collected mission shows an empty bar and hides its reward.
                progressFill.fillAmount = 0;
                progressFillBg.enabled = true;
                break;
        }

        // The text is not clamped. A counter of 10 on useCoins shows "10/8", even though the fill
        // (set through Image.fillAmount) stops at full.
        buttonMissionProgress.text = count + "/" + triggerCounterValue[(int)type];
    }

    private float GetProgress()
    {
        // For example, a getKeys counter of 2 gives 2 / 3, which is about 0.67. The float cast
        // keeps integer division from returning 0.
        return (float)count / triggerCounterValue[(int)type];
    }

    public void OnClick()
    {
        switch (myState)
        {
            case DailyMissionFrameState.todo:
                switch (type)
                {
                    case DailyMissionType.useCoins:
                        DailyBonusController.Instance.HideImmediately();

                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickGoInUseCoinsItem);

                        break;

                    case DailyMissionType.getKeys:
                        GameManager.Instance.ShowKeysShop();
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickGoInGetKeysItem);

                        break;

                    case DailyMissionType.openLuckybox:
                        GameManager.Instance.ShowLuckyBox();

                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickGoInOpenBoxesItem);

                        break;

                    case DailyMissionType.buySkin:
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickBuyInCoconutItem);

                        GameManager.Instance.ButtonBuySpecialOfferSkin();

                        break;
                }

                break;

            case DailyMissionFrameState.finished:

                // The reward is collected first, which also stores the collected state, and then
                // the tap is logged.
                CollectMission();

                switch (type)
                {

                    case DailyMissionType.useCoins:
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickCollectInUseCoinsItem);
                        break;

                    case DailyMissionType.getKeys:
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickCollectInGetKeysItem);
                        break;

                    case DailyMissionType.openLuckybox:
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickCollectInOpenBoxesItem);
                        break;

                    case DailyMissionType.buySkin:
                        BELNERENInfocCalls.GameActivitySystem(BELNERENInfocCalls.GameActivity.despacito, DailyBonusController.Instance.dailyBonusShowType, BELNERENInfocCalls.GameActivityScene.clickCollectInCoconutItem);
                        break;
                }

                break;

            case DailyMissionFrameState.collected:
                break;
        }
    }

    public void CollectMission()
    {
        SoundManager.Instance.Play(SoundManager.Sound.missionCollect,false);
        // Keys are added before the particle effects and the save, so the saved data already
        // includes them.
        LevelKeysManager.Instance.GoldKeys += rewardInGoldenKeys[(int)type];

        ParticlesManager.Instance.ShowParticles(new Color(1f, 0.2f, 0f), rewardObject.transform.position,50);
        // The key sprites fly from the reward object to the first gold keys text, one sprite for
        // each key rewarded.
        ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.goldKey, rewardObject.transform.position, LevelKeysManager.Instance.goldKeysTxt[0].transform.position, rewardInGoldenKeys[(int)type]);

        UpdateView(DailyMissionFrameState.collected);

        // The save runs after UpdateView has written the collected state to prefs, so it includes
        // that state.
        GameDataManager.Instance.Save();

        DailyBonusController.Instance.UpdateBoardWithDelay();
    }

    public void ResetCounter()
    {
        count = 0;
        UpdateView(DailyMissionFrameState.todo);
    }

    public void AddCounter(int amount)
    {
        if (myState != DailyMissionFrameState.todo)return;

        count += amount;
        // For example, useCoins at 7 plus 3 gives 10, which is at least 8, so the row becomes
        // finished. The counter stays at 10.
        if (count >= triggerCounterValue[(int)type])
        {
            UpdateView(DailyMissionFrameState.finished);
        }
        else
        {
            UpdateView();
        }
    }
}
