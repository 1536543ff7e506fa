/*
 * Drives the About screen's panels. When the board manager reports the about board, it resets
 * every panel and shows the first one. Each button plays a click sound, then either opens an
 * external page or mail draft, or switches panels through SetTab, which shows one index and hides
 * the rest. At start, the data-management entry is hidden outside GDPR-enforced countries unless a
 * debug flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq.Expressions;

public class AboutBoardController : MonoBehaviour
{
    /// <summary>
    /// Values are used as indexes into tabs, so the inspector order of tabs must match them.
    /// </summary>
    private enum Tab
    {
        firstPage = 0,
        dontCollectMyData = 1,
        dontCollectMyDataPopup = 2,
        contactUs = 3
    }

    public GuiRectAnim[] tabs;
    private Button[] btns;
    public GameObject dataManagementButtonObject;

    private static AboutBoardController instance = null;

    /// <summary>
    /// Searches the scene on first access and caches the result; returns null if there is no
    /// controller, and searches again on later calls.
    /// </summary>
    public static AboutBoardController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(AboutBoardController)) as AboutBoardController;

                if (instance == null)
                {
                    return null;
                }
            }
            return instance;
        }
    }

    void Start()
    {
        BoardManager.Instance.OnBoardShow += HandleOnBoardShow;

        if (!CMPGDPRUtils.Instance.checkIsGDPREnforcedCountry() && !PluginsBinding.Instance.galmelorDebug)
        {
            dataManagementButtonObject.SetActive(false);
        }
        // Starts with every panel hidden without animation.
        for (int i = 0; i < tabs.Length; i++)
            tabs[i].HideImmediately();

        // Collected after the data button may have been deactivated, so that button, and any
        // button under another inactive object, is left out.
        btns = GetComponentsInChildren<Button>();
    }

    private void HandleOnBoardShow(BoardManager.Board board)
    {
        if (board == BoardManager.Board.about)
        {
            this.Show();
        }
    }

    public void Show()
    {
        // Snaps all panels hidden first, so a panel left open on an earlier visit does not animate
        // out.
        for (int i = 0; i < tabs.Length; i++)
            tabs[i].HideImmediately();

        SetTab((int)Tab.firstPage);
    }

    public void Hide()
    {

    }

    /// <summary>
    /// Shows only tabID; the others animate out, or vanish at once when hard is true. Example:
    /// SetTab(2) shows the popup and hides 0, 1 and 3, while an out-of-range id hides every panel.
    /// </summary>
    private void SetTab(int tabID, bool hard = false)
    {
        for (int i = 0; i < tabs.Length; i++)
        {
            if (i == tabID)
                tabs[i].Show();
            else
            {
                if (hard)
                    tabs[i].HideImmediately();
                else
                    tabs[i].Hide();
            }
        }
    }

    public void ButtonDown_TermsOfService()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        Application.OpenURL(@"http://www.publisher.example/protocol/site/tos.html");
    }

    public void ButtonDown_PrivacyPolicy()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        Application.OpenURL(@"http://www.publisher.example/protocol/site/privacy.html");
    }

    public void ButtonDown_AdChoices()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        Application.OpenURL(@"http://www.publisher.example/protocol/site/ad-choice.html");
    }

    public void ButtonDown_DataManagment()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        SetTab((int)Tab.dontCollectMyData);
    }

    public void ButtonDown_DeleteMyData()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        Application.OpenURL(@"http://www.publisher.example/en-us/opt-out/index.html?pkg=com.studio.DancingBall");
    }

    public void ButtonDown_DontCollectMyData()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        SetTab((int)Tab.dontCollectMyDataPopup);
    }

    /// <summary>
    /// Passes false to the consent setter, recording the refusal, then returns to the data panel
    /// rather than the first page.
    /// </summary>
    public void ButtonDown_Yes()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        CMPGDPRUtils.Instance.setGDPRAgreedAdStayInformed(false);
        SetTab((int)Tab.dontCollectMyData);
    }

    public void ButtonDown_Cancel()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        SetTab((int)Tab.dontCollectMyData);
    }

    /// <summary>
    /// Enables or disables every cached button together.
    /// </summary>
    void LockInput(bool lockInput)
    {
        for (int i = 0; i < btns.Length; i++)
            btns[i].interactable = !lockInput;
    }

    public void ButtonDown_ContactUs()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);
        SetTab((int)Tab.contactUs);
    }

    public void ButtonDown_SendMailContactUs()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown);

        string emailaddress = "dancingball@support.example";
        // Includes the app version so support sees which build sent the question.
        string subject = MyEscapeURL("Question about Dancing Ball (version " + Application.version + ")");
        string body = MyEscapeURL("");

        Application.OpenURL("mailto:" + emailaddress + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        // EscapeURL encodes spaces as '+', which mail clients may show literally, so they become
        // %20; for example "a b" gives "a+b" and then "a%20b".
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
