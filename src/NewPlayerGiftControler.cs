/*
 * Shows a free gift box to new players and grants hearts first, then coins on a later showing.
 * Which reward comes next is stored in PlayerPrefs and advanced after each opening. Once it
 * reaches none, CanShow returns false and ButtonCollect grants nothing. When the gift board
 * appears, HandleShow resets the box and schedules an automatic collect. ButtonCollect grants the
 * reward and runs the opening animation, which ends either in checkpoint continuation or a back
 * action. NeedToAddAdditionalHearts can rewind the progress to hearts one time.
 */
using UnityEngine;
using System.Collections;
using PM;

public class NewPlayerGiftControler : MonoBehaviour
{
    private static NewPlayerGiftControler instance = null;
    public static NewPlayerGiftControler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(NewPlayerGiftControler)) as NewPlayerGiftControler;
                if (instance == null)
                {
                    return null;                    
                }
            }
            return instance;
        }
    }

    public GameObject boxClosed;
    public GameObject boxOpen;
    public GameObject heartIcon;
    public GameObject coinIcon;
    public Color particlesColor;
    

        
    /// <summary>
    /// The order matters: RewardCollected steps hearts, then coins, then none, and the setter
    /// rejects anything past none, so none is final.
    /// </summary>
    enum RewardType
    {
        hearts,
        coins,
        none
    }
    bool returnToContinueGame = false;



    void Start()
    {
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;
    }

    RewardType rewardType
    {
        get
        {            
            // Defaults to hearts when nothing has been stored yet.
            return (RewardType)PlayerPrefs.GetInt("npgcrt", (int)RewardType.hearts);
        }
        
        set
        {
            // Compares underlying ints, so an increment past none is dropped and none stays
            // stored.
            if (value <= RewardType.none)
            {                
                PlayerPrefs.SetInt("npgcrt", (int)value);
            }
        }
    }
    
    bool addedSecondHearts
    {
        get
        {
            return (PlayerPrefs.GetInt("ash", 0) == 1);            
        }

        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("ash", 1);
            }
            else
            {
                PlayerPrefs.SetInt("ash", 0);
            }
        }
    }



    void RewardCollected()
    {
        rewardType++;
    }



    public bool CanShow()
    {
        // Level id 2 never shows the gift.
        if (GameManager.Instance.currentLevelID == 2)            
            return false;

        switch (rewardType)
        {
            case RewardType.hearts:
                // Hearts are offered only at zero hearts. Coins are offered only at zero coins and
                // a level index above 1.
                if (ReviveManager.Instance.Hearts == 0) return true;
                break;

            case RewardType.coins:
                if (CoinsManager.Instance.Coins == 0 && 
                    LevelManager.Instance.GetLevelIndexWithLevelID(GameManager.Instance.currentLevelID) > 1) 
                return true;
                break;
        }

        return false;
    }

    public bool NeedToAddAdditionalHearts()
    {
        // Requires exactly one completed level, level id 11, zero hearts and no earlier use. It
        // then rewinds the reward to hearts even after coins or none, and makes the animation
        // return to the checkpoint.
        if (GameDataManager.Instance.GetCompletedLevelsCount() == 1 &&
            GameManager.Instance.currentLevelID == 11 && 
            ReviveManager.Instance.Hearts == 0 && 
           !addedSecondHearts)
        {
            rewardType = RewardType.hearts;
            returnToContinueGame = true;
            addedSecondHearts = true;
            return true;
        }

        return false;
    }



    void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.newPlayerFreeGift)
        {
            HandleShow();
        }
    }

    void HandleShow()
    {
        blockButton = false;

        boxClosed.SetActive(true);
        boxOpen.SetActive(false);
        
        heartIcon.SetActive(false);
        coinIcon.SetActive(false);

        
        // Collects automatically after 1.25 seconds of scaled time. If the player taps first,
        // blockButton turns this call into a no-op.
        Invoke("ButtonCollect", 1.25f);
    }

    bool blockButton;
    public void ButtonCollect()
    {
        if (blockButton) return;

        blockButton = true;

        // Any running animation is stopped first. With rewardType none, nothing is granted and the
        // box stays closed.
        StopCoroutine("ShowOpenAnim");

        switch (rewardType)
        {
            case RewardType.hearts:
                ReviveManager.Instance.Hearts += 3;
                StartCoroutine("ShowOpenAnim");
                break;

            case RewardType.coins:
                CoinsManager.Instance.Coins += 3;                
                StartCoroutine("ShowOpenAnim");
                break;
        }
    }

    IEnumerator ShowOpenAnim ()
    {
        Vector3 pos = boxClosed.transform.position;
        // The position is taken while the closed box is still active, and it is reused for the
        // reward particles.
        ParticlesManager.Instance.ShowParticles(this.particlesColor, pos, 50);
        yield return new WaitForSecondsRealtime(0.10f);



        boxClosed.SetActive(false);
        boxOpen.SetActive(true);
        yield return new WaitForSecondsRealtime(0.2f);


        switch (rewardType)
        {
            case RewardType.hearts:
                ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.heart, pos, 3);
                heartIcon.SetActive(true);
                break;

            case RewardType.coins:
                ParticlesManager.Instance.ShowSpriteParticleAnim(SpriteParticleAnim.SpriteType.coin, pos, 3);
                coinIcon.SetActive(true);
                break;
        }

        // Advanced only after the icon is chosen, so the icon matches the reward that was granted.
        RewardCollected();
        yield return new WaitForSecondsRealtime(1.25f);



        // This flag is set only by NeedToAddAdditionalHearts and is cleared once used.
        if (returnToContinueGame)
        {
            returnToContinueGame = false;
            BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
        }
        else
        {
            GameManager.Instance.BackButton();
        }
    }


}
