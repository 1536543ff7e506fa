/*
 * Shows the currency shop, opened on one tab, and moves its scroller to that tab's fixed height.
 * Show switches the tab objects and places the scroller before it switches the board, then
 * refreshes each currency manager. The order matters because the board check is read before
 * SwitchBoard runs. A shop that is already open animates to the new height with the LerpPosition
 * coroutine. A shop that is just opening jumps there at once.
 */
using UnityEngine;
using System.Collections;

public class CurrencyShopController : MonoBehaviour {
    public enum ShopType
    {
        energy = 0,
        coins,
        hearts,
        keys,
        diamonds
    }

    private static CurrencyShopController instance = null;
    /// <summary>
    /// Finds the scene instance on first use and caches it; it returns null if the scene has none.
    /// </summary>
    public static  CurrencyShopController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CurrencyShopController)) as CurrencyShopController;
                if (instance == null) { return null; }
            }
            return instance;
        }
    }

    public float firstChapterPosition;
    public RectTransform[] sliderChaptersRectTrans;

    public Transform scrollerTrans;
    public Transform scrollRect;

    public Transform staticButtons;

    public GameObject[] tabs;
    public float[] sliderFixedYPosForTabs;

    void Start()
    {
        // On the chineseAndroid build, the static buttons are hidden and the scroll rect is moved
        // to y = -100, keeping its x and z.
        if (BuildTypeManager.Instance.buildTypePlatform == BuildTypeManager.BuildTypePlatform.chineseAndroid)
        {
            staticButtons.gameObject.SetActive(false);
            scrollRect.localPosition = new Vector3(scrollRect.localPosition.x, -100, scrollRect.localPosition.z);
        }
    }

    public void Show(ShopType type = ShopType.energy)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            // The tab index must match the enum value, so tabs[2] is the hearts tab.
            tabs[i].SetActive(i == (int)type);
        }

        if (BoardManager.Instance.currentBoard != BoardManager.Board.currencyShop)
        {
            ReviveManager.Instance.ArrangeDailyBonusPopupAndCurrencyShop(true);
        }

        if (scrollerTrans)
        {
            Vector3 pos = scrollerTrans.localPosition;
            // sliderFixedYPosForTabs is indexed by the enum, so it needs an entry for every type
            // Show is called with.
            pos.y = sliderFixedYPosForTabs[(int)type];
            
            if (BoardManager.Instance.currentBoard == BoardManager.Board.currencyShop)
            {
                // The coroutine is started by its string name, so this StopCoroutine call can
                // cancel a slide still running from an earlier Show. Without it, two slides would
                // pull the scroller at once.
                StopCoroutine("LerpPosition");
                StartCoroutine("LerpPosition", pos);
            }
            else
            {
                scrollerTrans.localPosition = pos;
            }
        }

        BoardManager.Instance.SwitchBoard(BoardManager.Board.currencyShop);

        DiamondsManager.Instance.HandleShow();
        EnergyManager.Instance.HandleShow();
        ReviveManager.Instance.HandleShow();
        LevelKeysManager.Instance.HandleShow();
        CoinsManager.Instance.HandleShow();
        DiamondShopController.Instance.UpdateBoard();
    }

    IEnumerator LerpPosition(Vector3 targetPos)
    {
        float speed = 4;

        do
        {
            // With speed 4 at 60 fps, t is about 0.067, so each frame closes roughly 7% of the
            // remaining gap.
            scrollerTrans.localPosition = Vector3.Lerp(scrollerTrans.localPosition, targetPos, Time.deltaTime * speed);
            yield return null;

            if (Input.GetMouseButtonDown(0))
            {
                // A mouse press ends the slide, and the scroller stays wherever it had reached.
                yield break;
            }
        } while (Vector3.Distance(scrollerTrans.localPosition, targetPos) > 1);

        // Lerp only approaches the target, so the position is snapped once it is within 1 unit.
        scrollerTrans.localPosition = targetPos;
    }
}
