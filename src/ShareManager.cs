using UnityEngine;
using System.Collections;

public class ShareManager : MonoBehaviour
{
    private static ShareManager instance;

    public GuiRectAnim simpleShareButtonEndScreen;
    public GuiRectAnim simpleShareButtonLevelSelect;
    public GuiRectAnim simpleShareButtonShop;

    public static ShareManager Instance
    {
        get{
            if(instance == null)
            {
                instance = FindObjectOfType<ShareManager>();
            }
            return instance;
        }
    }

    private string shareMessageEndScreen = "Hey, i just played \"_LEVEL_NAME_\" in Dancing Ball World, check it out!";
    private string shareMessageUnlockedBall = "Hey, i unlocked a cool new Ball: \"_BALL_NAME_\" in Dancing Ball World, check it out!";
    private string shareMessageUnlockedHat = "Hey, i unlocked a cool new Hat: \"_HAT_NAME_\" in Dancing Ball World, check it out!";
    private string shareMessageUnlockedNewLevel = "Hey, check out this cool new level \"_LEVEL_NAME_\" i just unlocked in Dancing Ball World";
    private CosmeticItem unlockedItem;        //last unlocked Coms item with share
   

    public GameObject[] shareIcons_iOS;
    public GameObject[] shareIcons_Android;


    void Start () {				
		for (int i = 0; i < shareIcons_iOS.Length; i++)
		{
			shareIcons_iOS[i].SetActive(false);
		}
		for (int i = 0; i < shareIcons_Android.Length; i++)
		{
			shareIcons_Android[i].SetActive(false);
		}	
        #if UNITY_ANDROID
            for (int i = 0; i < shareIcons_iOS.Length; i++)
            {
                shareIcons_iOS[i].SetActive(false);
            }
            for (int i = 0; i < shareIcons_Android.Length; i++)
            {
                shareIcons_Android[i].SetActive(true);
            }	
		#else
			for (int i = 0; i < shareIcons_iOS.Length; i++)
            {
                shareIcons_iOS[i].SetActive(false);
            }
            for (int i = 0; i < shareIcons_Android.Length; i++)
            {
                shareIcons_Android[i].SetActive(false);
            }	
		#endif

	}

    public void TakeScreenshot(float delay = 0f)
    {  
      
    }
    
    public void ShowEndScreenShareButtonIfNeed()
    {
      

    }

    public void HandleShowGameOverBoard()
    {
    }


    public void HideShareButton()
    {
        simpleShareButtonEndScreen.Hide();
    }

    public void ButtonDown_ShareButton()
    {        
        
    }

    public void ButtonDown_ShareButtonEndScreen()
    {


    }

    public void ButtonDown_ShareButtonLevelSelect()
    {        

       
    }

    public void ButtonDown_ShareButtonShop()
    {
               
    }

    public void ShowLevelSelectShareButtonIfNeed()
    {
    }

    public void HideLevelSelectShareButton()
    {
        simpleShareButtonLevelSelect.Hide();
    }

    public void ShowShopShareButtonIfNeed(CosmeticItem _unlockedItem)
    {
    }

    public void HideShopShareButtonIfNeed()
    {
        simpleShareButtonShop.Hide();
    }

    public void AddShareMission(float delay)
    {
    }

    IEnumerator AddShareMissionCor(float delay)
    {
        yield return new WaitForSeconds(delay);
        MissionsManager.Instance.AddMissionCounter(MissionsManager.CounterType.share);
    }

}
