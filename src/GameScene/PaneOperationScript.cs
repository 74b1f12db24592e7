/*
 * Runs the coaching panel of the game scene: each button handler asks the GameControler to advance
 * the game with one Operation, then passes the returned InterruptStatus to AfterOperationCommon,
 * which either hands it to the diamond animation or switches the panel to offence, defence or end
 * of game. The batter, runner and player change buttons toggle a substitution mode on
 * GameSceneScript instead. SelectedButtonCommon recomputes which buttons are interactable from the
 * bench and the runners on base, recolours them, and records the selected button in
 * currentSelectedButtonObj, which the change handlers compare against to detect a second press.
 */
using UnityEngine;
using UnityEngine.UI;
using GameScene;

public class PaneOperationScript : MonoBehaviour
{
    public enum Mode
    {
        Offence,
        Defence,
        ResultAndNext,
        ChangePlayer,
        ChangeBatter,
        Initial
    }

    /// <summary>
    /// Indexed by fixed positions elsewhere (0 to 5, 10 and 13), so the array order set in the
    /// Inspector matters; coachingButtonTexts is read with the same index and must be at least as
    /// long.
    /// </summary>
    [SerializeField] private Button[] coachingButtons;

    [SerializeField] private Text[] coachingButtonTexts;

    [SerializeField] private GameObject modeInitObj, modeOffenceObj, modeDefenceObj;

    [SerializeField] private DiamondView diamondView;

    [SerializeField] private Button changeRunnerButton, changeDefenceButton, changeBatterButton;

    private readonly Color BUTTON_SELECTED_COLOR =       new Color(1f, 0.7176471f, 0.34117648f);
    private readonly Color BUTTON_UNSELECTED_COLOR =     new Color(0.047058824f, 0.05490196f, 0.043137256f);
    private readonly Color BUTTONTEXT_SELECTED_COLOR =   new Color(0.047058824f, 0.05490196f, 0.043137256f);
    private readonly Color BUTTONTEXT_UNSELECTED_COLOR = new Color(0.57254905f, 0.6745098f, 0.57254905f);

    private readonly Color BUTTON_UNINTERACTIVE_COLOR =     new Color(0.42745098f, 0.5058824f, 0.4f);
    private readonly Color BUTTONTEXT_UNINTERACTIVE_COLOR = new Color(0.6745098f, 0.79607844f, 0.6313726f);

    private GameControler controler;

    /// <summary>
    /// The EventSystem selection captured by the last SelectedButtonCommon call, or null after a
    /// deselect; a change button pressed while it is both this object and the current selection
    /// counts as a second press and leaves the change mode.
    /// </summary>
    private GameObject currentSelectedButtonObj;

    /// <summary>
    /// Besides Initial, only Offence and Defence or ChangePlayer show a panel; ResultAndNext and
    /// ChangeBatter hide the offence and defence panels and show nothing. The left tab is reset to
    /// -1 on every call.
    /// </summary>
    public void setMode(Mode mode)
    {
        if (mode == Mode.Initial)
        {
            modeInitObj.SetActive(true);
        }
        else
        {
            if (modeInitObj.activeSelf) modeInitObj.SetActive(false);
        }

        modeOffenceObj.SetActive(mode == Mode.Offence);
        modeDefenceObj.SetActive(mode == Mode.Defence || mode == Mode.ChangePlayer);
        GameSceneScript.Instance.ChangeLeftTab(-1);
    }

    public void setControler(GameControler controler)
    {
        this.controler = controler;
    }

    /// <summary>
    /// Toggles the Button component itself rather than interactable, so clicks stop but the colours
    /// set elsewhere are kept.
    /// </summary>
    public void EnableOperationButtons(bool enable)
    {
        for (var i = 0; i < coachingButtons.Length; i++)
        {
            coachingButtons[i].enabled = enable;
        }
    }
    /// <summary>
    /// Shared tail of every operation: lock the buttons, close the modal, clear the ball text. With
    /// animation the status goes to DoDiamondAction; without it the display is refreshed and
    /// SetModeAfterOperation runs at once, which is the only place here that unlocks the buttons
    /// again.
    /// </summary>
    public void AfterOperationCommon(GameControler.InterruptStatus status, bool doAnimation = true)
    {
        EnableOperationButtons(false);
        GameSceneScript.Instance.gameObject.transform.GetComponent<Main>().ModalPanel.ModalPanelObject
            .SetActive(false);
        GameSceneScript.Instance.SetBallText("");

        if (doAnimation)
        {
            GameSceneScript.Instance.DoDiamondAction(status);
        }
        else
        {
            GameSceneScript.Instance.UpdateDisplay(false);
            SetModeAfterOperation(status);
        }
    }

    /// <summary>
    /// A status of zero ends the game; any status other than the two interrupts and zero only
    /// unlocks the buttons and leaves the panel as it was.
    /// </summary>
    public void SetModeAfterOperation(GameControler.InterruptStatus status)
    {
        EnableOperationButtons(true);
        if (status == GameControler.InterruptStatus.OffenceInterrupt)
        {
            transform.gameObject.SetActive(true);
            setMode(Mode.Offence);
        }
        else if (status == GameControler.InterruptStatus.DefenceInterrupt)
        {
            transform.gameObject.SetActive(true);
            setMode(Mode.Defence);
        }
        else if (status == 0)
        {
            GameSceneScript.Instance.DoEndGame();
        }
    }

    /// <summary>
    /// Clears the highlight before running the operation, so no button stays selected during the
    /// result.
    /// </summary>
    public void OnBtnHitting()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.Hitting);
        AfterOperationCommon(status);
    }
    public void OnBtnSteal()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.Steal);
        AfterOperationCommon(status);
    }
    public void OnBtnBant()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.Bant);
        AfterOperationCommon(status);
    }
    public void OnBtnBantAndRun()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.BantAndRun);
        AfterOperationCommon(status);
    }
    public void OnBtnSaftyBant()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.SaftyBant);
        AfterOperationCommon(status);
    }
    public void OnBtnHitAndRun()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.HitAndRun);
        AfterOperationCommon(status);
    }
    public void OnBtnChangeBatter()
    {
        ChangeBatter();
    }

    /// <summary>
    /// isForceSelect skips the second-press check, so the change mode is always entered. A second
    /// press on an already selected change button deselects it, completes the pending change and
    /// returns to game mode with the left tab reset.
    /// </summary>
    public void ChangeBatter(bool isForceSelect = false)
    {
        PanePlayerDialogs.Instance.ClearDialogView();

        var gameScene = GameSceneScript.Instance;

        if (!isForceSelect && currentSelectedButtonObj == changeBatterButton.gameObject &&
            currentSelectedButtonObj == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)
        {
            currentSelectedButtonObj = null;
            SelectedButtonCommon(true);

            gameScene.OnBtnComplete();
            gameScene.SetMode(GameSceneScript.Mode.Game);
            gameScene.ChangeLeftTab(-1);
            return;
        }

        diamondView.UnFocusRunner();
        // Selected before SelectedButtonCommon so it records this button as
        // currentSelectedButtonObj and paints it selected; a later press can then match it.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(changeBatterButton.gameObject);
        SelectedButtonCommon(false);

        GameSceneScript.Instance.ChangeLeftTab(1);
        GameSceneScript.Instance.SetMode(GameSceneScript.Mode.ChangeBatter);
    }

    public void OnBtnChangeRunner()
    {
        ChangeRunner();
    }

    public void ChangeRunner(bool isForceSelect = false)
    {
        PanePlayerDialogs.Instance.ClearDialogView();

        var gameScene = GameSceneScript.Instance;

        if (!isForceSelect && currentSelectedButtonObj == changeRunnerButton.gameObject &&
            currentSelectedButtonObj == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)
        {
            currentSelectedButtonObj = null;
            SelectedButtonCommon(true);

            gameScene.OnBtnComplete();
            gameScene.SetMode(GameSceneScript.Mode.Game);
            gameScene.ChangeLeftTab(-1);
            // Unlike the batter and player paths, leaving runner mode also clears the runner focus
            // on the diamond.
            diamondView.UnFocusRunner();
            return;
        }

        diamondView.UnFocusRunner();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(changeRunnerButton.gameObject);
        SelectedButtonCommon(false);

        GameSceneScript.Instance.ChangeLeftTab(1);
        GameSceneScript.Instance.SetMode(GameSceneScript.Mode.ChangeRunnerRunner);
    }

    public void OnBtnChangePlayer()
    {
        ChangePlayer();
    }

    public void ChangePlayer(bool isForceSelect = false)
    {
        PanePlayerDialogs.Instance.ClearDialogView();

        var gameScene = GameSceneScript.Instance;

        if (!isForceSelect && currentSelectedButtonObj == changeDefenceButton.gameObject &&
            currentSelectedButtonObj == UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject)
        {
            currentSelectedButtonObj = null;
            SelectedButtonCommon(true);

            gameScene.OnBtnComplete();
            gameScene.SetMode(GameSceneScript.Mode.Game);
            gameScene.ChangeLeftTab(-1);
            return;
        }

        diamondView.UnFocusRunner();
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(changeDefenceButton.gameObject);
        SelectedButtonCommon(false);

        gameScene.SetMode(GameSceneScript.Mode.ChangePlayer);

        // Before the game starts the initial panel is shown; otherwise ChangePlayer, which setMode
        // maps to the defence panel.
        if (gameScene.IsPreGamePhase)
        {
            setMode(Mode.Initial);
        }
        else
        {
            setMode(Mode.ChangePlayer);
        }


        // Called after the mode and panel are set and before the left tab switches to 1.
        GameSceneScript.Instance.SavePositionInGame();
        gameScene.ChangeLeftTab(1);
    }

    /// <summary>
    /// Only asks for confirmation; the walk runs only if DoIntentionalWalk is chosen, while the
    /// other choice calls the empty Nofunction and changes nothing.
    /// </summary>
    public void OnBtnHWHI()
    {
        SelectedButtonCommon(false);
        GameSceneScript.Instance.gameObject.transform.GetComponent<Main>().ModalPanel.MessageBox(
            null,
            "",
            "敬遠しますか？",
            DoIntentionalWalk,
            Nofunction
        );
    }
    public void OnBtnOnePitch()
    {
        SelectedButtonCommon(false);
        DoOnePitch();
    }
    public void OnBtnBoldPitch()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.OnePitchBold);
        AfterOperationCommon(status);
    }
    public void OnBtnCarePitch()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.OnePitchCare);
        AfterOperationCommon(status);
    }
    public void OnBtnCareSqueeze()
    {
        SelectedButtonCommon(false);

        var status = controler.RestartGame(GameControler.Operation.CareSqueeze);
        AfterOperationCommon(status);
    }

    private void Nofunction()
    {
    }
    private void DoIntentionalWalk()
    {
        var status = controler.RestartGame(GameControler.Operation.Walk);
        AfterOperationCommon(status);
    }
    private void DoOnePitch()
    {
        var status = controler.RestartGame(GameControler.Operation.OnePitch);
        AfterOperationCommon(status);
    }

    /// <summary>
    /// Ignored when GameData.IsFromGame is set. Here any positive status other than
    /// OffenceInterrupt leads to defence, and zero or a negative status ends the game, which is
    /// broader than SetModeAfterOperation.
    /// </summary>
    public void OnBtnNext()
    {
        if (GameData.IsFromGame) return;
        var gameScene = GameSceneScript.Instance;
        gameScene.OnBtnComplete();
        var status = controler.RestartGame(GameControler.Operation.Next);
        if (status > 0)
        {
            transform.gameObject.SetActive(true);
            if (status == GameControler.InterruptStatus.OffenceInterrupt)
            {
                setMode(Mode.Offence);
            }
            else
            {
                setMode(Mode.Defence);
            }
        }
        else
        {
            gameScene.DoEndGame();
        }

        gameScene.UpdateDisplay(false);
        SelectedButtonCommon(true);
    }

    /// <summary>
    /// The status returned by CompleteGame is discarded; the game is always ended after the display
    /// refresh.
    /// </summary>
    public void OnBtnFinish()
    {
        if (GameData.IsFromGame) return;
        GameSceneScript.Instance.OnBtnComplete();
        controler.RestartGame(GameControler.Operation.CompleteGame);
        GameSceneScript.Instance.UpdateDisplay(false);
        GameSceneScript.Instance.DoEndGame();
    }

    public void OnBtnSmallest()
    {
    }

    /// <summary>
    /// Buttons 0, 5 and 10 are reset to the unselected look without touching interactable; buttons
    /// 1 to 4 follow enable.
    /// </summary>
    public void EnableOffenceButton(bool enable)
    {
        coachingButtons[0].image.color = BUTTON_UNSELECTED_COLOR;
        coachingButtons[0].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
        coachingButtons[5].image.color = BUTTON_UNSELECTED_COLOR;
        coachingButtons[5].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
        coachingButtons[10].image.color = BUTTON_UNSELECTED_COLOR;
        coachingButtons[10].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;

        for (var i = 1; i < 5; i++)
        {
            coachingButtons[i].interactable = enable;
            if (enable)
            {
                coachingButtons[i].image.color = BUTTON_UNSELECTED_COLOR;
                coachingButtons[i].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
            }
            else
            {
                coachingButtons[i].image.color = BUTTON_UNINTERACTIVE_COLOR;
                coachingButtons[i].GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;
            }
        }

        // Button 4 is then disabled whenever base 3 is occupied unless base 1 is occupied and base
        // 2 is empty. Runners on 1 and 3 keep it as enable set it; a runner on 3 alone, or on 2
        // and 3, disables it even when enable is true.
        if (diamondView.GetRunnerActive(3))
        {
            if (diamondView.GetRunnerActive(2) || !diamondView.GetRunnerActive(1))
            {
                coachingButtons[4].interactable = false;
                coachingButtons[4].image.color = BUTTON_UNINTERACTIVE_COLOR;
                coachingButtons[4].GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;
            }
        }
    }

    /// <summary>
    /// Resets the look of every button from index 6 to the end, then button 13 is interactable only
    /// while at least one of bases 1 to 3 has a runner.
    /// </summary>
    public void EnableDefenceButton()
    {
        for (var i = 6; i < coachingButtons.Length; i++)
        {
            coachingButtons[i].image.color = BUTTON_UNSELECTED_COLOR;
            coachingButtons[i].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
        }

        if (diamondView.GetRunnerActive(3) || diamondView.GetRunnerActive(2) || diamondView.GetRunnerActive(1))
        {
            coachingButtons[13].interactable = true;
            coachingButtons[13].image.color = BUTTON_UNSELECTED_COLOR;
            coachingButtons[13].GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
        }
        else
        {
            coachingButtons[13].interactable = false;
            coachingButtons[13].image.color = BUTTON_UNINTERACTIVE_COLOR;
            coachingButtons[13].GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;
        }
    }

    /// <summary>
    /// Must run after the EventSystem selection is set when a button should be highlighted; pass
    /// true to clear the highlight instead.
    /// </summary>
    public void SelectedButtonCommon(bool isNotSelect = false)
    {
        // Starts true, so an empty bench counts as all disabled and both change buttons become
        // non-interactable.
        var isAllDisablePlayerOnBench = true;
        var myBench = GameSceneScript.Instance.GetMyBenchRawPlayers();
        for (var i = 0; i < myBench.Length; i++)
        {
            // Stays true only if every bench player reports GetIsDisable.
            isAllDisablePlayerOnBench = isAllDisablePlayerOnBench && myBench[i].GetIsDisable();
        }

        changeRunnerButton.interactable = !isAllDisablePlayerOnBench;
        changeBatterButton.interactable = !isAllDisablePlayerOnBench;

        if (isAllDisablePlayerOnBench)
        {
            changeRunnerButton.image.color = BUTTON_UNINTERACTIVE_COLOR;
            changeRunnerButton.GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;

            changeBatterButton.image.color = BUTTON_UNINTERACTIVE_COLOR;
            changeBatterButton.GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;
        }

        if (!isAllDisablePlayerOnBench)
        {
            // With a usable bench, runner change additionally needs a runner on base 1, 2 or 3;
            // batter change is always enabled.
            var isAnyHaveRunner = false;
            for (var i = 1; i <= 3; i++)
            {
                isAnyHaveRunner = isAnyHaveRunner || diamondView.GetRunnerActive(i);
            }

            changeRunnerButton.interactable = isAnyHaveRunner;
            if (!isAnyHaveRunner)
            {
                changeRunnerButton.image.color = BUTTON_UNINTERACTIVE_COLOR;
                changeRunnerButton.GetComponentInChildren<Text>().color = BUTTONTEXT_UNINTERACTIVE_COLOR;
            }

            changeBatterButton.interactable = true;
            changeBatterButton.image.color = BUTTON_UNSELECTED_COLOR;
            changeBatterButton.GetComponentInChildren<Text>().color = BUTTONTEXT_UNSELECTED_COLOR;
        }

        currentSelectedButtonObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        if (isNotSelect)
        {
            currentSelectedButtonObj = null;
        }

        // Non-interactable buttons are skipped, so they keep the uninteractive colours set above
        // and in the Enable methods.
        for (var i = 0; i < coachingButtons.Length; i++)
        {
            if (coachingButtons[i].interactable)
            {
                if (coachingButtons[i].gameObject == currentSelectedButtonObj)
                {
                    coachingButtons[i].image.color = BUTTON_SELECTED_COLOR;
                    coachingButtonTexts[i].color = BUTTONTEXT_SELECTED_COLOR;
                }
                else
                {
                    coachingButtons[i].image.color = BUTTON_UNSELECTED_COLOR;
                    coachingButtonTexts[i].color = BUTTONTEXT_UNSELECTED_COLOR;
                }
            }
        }

        // Buttons 2 and 3 swap their labels depending on whether base 3 has a runner, so the same
        // slots carry different captions.
        if (diamondView.GetRunnerActive(3))
        {
            coachingButtons[2].transform.Find("Text").GetComponent<Text>().text = "ｾｰﾌﾃｨｽｸｲｽﾞ";
            coachingButtons[3].transform.Find("Text").GetComponent<Text>().text = "スクイズ";
        }
        else
        {
            coachingButtons[2].transform.Find("Text").GetComponent<Text>().text = "バント";
            coachingButtons[3].transform.Find("Text").GetComponent<Text>().text = "バントエンドラン";
        }
    }
}
