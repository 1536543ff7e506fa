/*
 * Shows an energy tutorial board at most once and, when it is confirmed, refills energy and
 * resumes play. A stored preference gates it: the default 1 means showable, and clearing it writes
 * 2. Showing also requires ParametersFromConfig.SHOW_THIS_TIME_ON_US.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyTutorialController : MonoBehaviour
{
    private bool CanShowEnergyTutorial
    {
        get
        {
            return ParametersFromConfig.SHOW_THIS_TIME_ON_US && GameDataManager.PlayerPrefsGetInt("canShowEnergyTutorial", 1) == 1;
        }
        set
        {
            // Assigning true writes nothing, so this property cannot make the tutorial showable
            // again once it is cleared.
            if (!value)
                GameDataManager.PlayerPrefsSetInt("canShowEnergyTutorial", 2);
        }
    }

    public void DontShowNeverEnergyTutorial()
    {
        CanShowEnergyTutorial = false;
    }
    public bool CanShow()
    {
        return CanShowEnergyTutorial;
    }
    public void Show()
    {
        if (!CanShowEnergyTutorial)
            return;
        
        // The flag is cleared before the board opens, so any later Show call returns at once.
        CanShowEnergyTutorial = false;
        for (int i = 0; i < energyTxt.Length; i++)
        {
            energyTxt[i].text = EnergyManager.Instance.GetCurrentEnerdyCounterString();
        }
        BoardManager.Instance.SwitchBoard(BoardManager.Board.energyTutorial);
    }

    public void OkButton()
    {
        SoundManager.Instance.Play(SoundManager.Sound.buttonDown, false);
        EnergyManager.Instance.Refill();
        // Energy is refilled in both branches. Only the board that follows depends on this flag.
        if (ContinueFromCheckpointController.Instance.restartLeveAfterEnergyPanelClose)
        {
            BoardManager.Instance.SwitchBoard(BoardManager.Board.continueFromCheckpoint);
            ContinueFromCheckpointController.Instance.HideBoardAndContinueGame();
        }
        else
        {
            BoardManager.Instance.SwitchBoard(BoardManager.Board.gameplay);
        }
    }

    public Text[] energyTxt;
}
