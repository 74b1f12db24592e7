// 情報画面 (監督・学校・選手の情報、生徒と OB の一覧) とシステムメニュー: 新しいゲームからホストのコマンドで。
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test starts a fresh game and drives the UI with host commands. It then reads either the
/// "show" dump, whose lines have the form "path: text", or components looked up by scene path.
/// </summary>
public class InfoScreenTests
{
    /// <summary>
    /// Rank letters from best to worst; a letter's index is the one expected in the sprite name, so
    /// "S" expects RankSprites[0] and "C" expects RankSprites[3].
    /// </summary>
    private const string Ranks = "SABCDEFG";

    /// <summary>
    /// Looks up a GameObject by hierarchy path through the host and returns its component of type
    /// T, for values the text dump doesn't show, such as sprites, colours and scales.
    /// </summary>
    private static T Find<T>(string path) where T : Component => Host.FindPath(path).GetComponent<T>();

    /// <summary>ランク用のスプライト (配列 rankSprites の何番目か) がランクの順どおりか</summary>
    private static void AssertRankSprite(string rank, Image image)
    {
        // IndexOf gives -1 for a letter outside Ranks, which would expect "RankSprites[-1]".
        Assert.Equal("RankSprites[" + Ranks.IndexOf(rank) + "]", image.sprite.name);
    }

    [Fact]
    public void ManagerInfoShowsSkillsAsRanksAndCharacter()
    {
        Play.NewGameWithoutTutorial();
        Manager manager = GameData.GetManager();

        // The info menu must be opened before its manager button; the outputs of all commands come
        // back as one string, so Contains matches a single dump line inside it.
        string shown = Play.Run("call Main.OnBtnInfoClicked", "call PaneInfoScript.OnBtnManagerInfoClicked", "show");

        Assert.Contains("Canvas/PaneManager/DspText: 山田　太郎", shown);
        // Skill values are shown with two digits, e.g. 7 as "07".
        Assert.Contains("Canvas/PaneManager/DspBattingTechValueText: " + manager.SkillBat.ToString("00"), shown);
        Assert.Contains("Canvas/PaneManager/dspCharacter: " + manager.CharacterString(), shown);
        // Ability40ToStr turns the skill value into a rank letter, and the image must carry the
        // sprite at that letter's index.
        AssertRankSprite(Player.Ability40ToStr(manager.SkillBat), Find<Image>("Canvas/PaneManager/DspBattingTechStrImage"));
        // Humanity counts from 1 while the icon array counts from 0, so humanity 3 expects
        // HumanNatureIcons[2].
        Assert.Equal("HumanNatureIcons[" + (manager.Humanity - 1) + "]", Find<Image>("Canvas/PaneManager/DspHumanNatureImage").sprite.name);
        // Opening the manager pane hides the info menu pane.
        Assert.False(Host.FindPath("Canvas/PaneInfo").activeSelf);
    }

    [Fact]
    public void SchoolInfoShowsTheSchoolTheAceAndOpensHisDialog()
    {
        Play.NewGameWithoutTutorial();
        School school = GameData.GetMySchool();
        // The ace is the student whose NowPosition is 1; First throws if the new school has none.
        Player ace = GameData.GetMyPlayers().First(p => p.NowPosition == 1);

        string shown = Play.Run("call Main.OnBtnInfoClicked", "call PaneInfoScript.OnBtnSchoolInfoClicked", "show");

        Assert.Contains("Canvas/PaneSchool/DspSchoolNameText: " + school.Name, shown);
        Assert.Contains("Canvas/PaneSchool/PopularValueText: " + school.Popular, shown);
        Assert.Contains("Canvas/PaneSchool/AcePlate/DisplayName: " + ace.NameFullNamePlate, shown);
        // The pitching rank text is computed over the whole roster, not just the ace.
        Assert.Contains("Canvas/PaneSchool/PitcherRankText: " + school.GetSchoolPitchingStr(GameData.GetMyPlayers()), shown);

        // エースは投手情報のページ: 球速、コントロールのランク、変化球とレベル
        shown = Play.Run("call PaneSchoolScript.OnAceClicked", "show");
        // Path prefix of the pitcher page inside the shared player dialog root.
        const string page = "Canvas/PanePlayerDialogs/PanePitcherDialog/";
        // The cast throws unless the ace object is a Pitcher.
        Pitcher pitcher = (Pitcher)ace;
        Assert.Contains(page + "NameText: " + ace.NameFullNamePlate, shown);
        Assert.Contains(page + "BallSpeedText: " + pitcher.GetBallSpeed() + "km/h", shown);
        Assert.Contains(page + "ControlValueText: " + pitcher.Control.ToString("00"), shown);
        AssertRankSprite(pitcher.ControlStr, Find<Image>(page + "ControlRankImage"));
        // Entries are joined by the two characters backslash and n, so the whole ball list is
        // expected on one dump line, e.g. two balls give "A Lv2\nB Lv1".
        Assert.Contains(page + "SpecialBallsText: " + string.Join("\\n", pitcher.SpecialBallList.Select(b => b.Key.Name + " Lv" + b.Value)), shown);
    }

    [Fact]
    public void VersionIsShownInAMessageBox()
    {
        Play.NewGameWithoutTutorial();

        string shown = Play.Run("call Main.OnBtnInfoClicked", "call PaneInfoScript.OnBtnVersionClicked", "show");

        Assert.Contains("Canvas/ModalPanel/ModalPanelObject/Title: バージョン情報", shown);
        // The message holds the running Application.version after the same escaped line break.
        Assert.Contains("Canvas/ModalPanel/ModalPanelObject/Message: 兵法甲子園lite -聖地の名将-\\nVersion." + Application.version, shown);
        Play.Run("call ModalPanel.OnBtnOkClicked");
        // OK closes the modal panel, so it no longer reports active.
        Assert.False(ModalPanel.Instance().IsPanelActive());
    }

    [Fact]
    public void TouchedPlateOpensThePlayerDialogAndItNamesTheViceCaptain()
    {
        Play.NewGameWithoutTutorial();
        // 新しいゲームの副主将は人望と学年が主将の次に高い生徒。副主将が抜けると、2年生なら副主将に指名できる
        Player sub = GameData.GetSubCaptain();
        // Compares the Humanity plus year-1 grade score rather than the student, so any student
        // tied on the top score among non-captains passes.
        Assert.Equal(GameData.GetMyPlayers().Where(p => p.CaptainInt != 1).Max(p => p.Humanity + p.GetGrade(1)), sub.Humanity + sub.GetGrade(1));
        // CaptainInt 1 marks the captain and 2 the vice captain; setting 0 frees the vice captain
        // slot so it can be filled below.
        sub.CaptainInt = 0;
        // Picks the training plate of a second-year with no role; First throws if there is none.
        var plate = Object.FindObjectsOfType<Training.DraggableRawPlayerTr>()
            .First(r => r.Player.GetGrade(GameData.NowYear) == 2 && r.Player.CaptainInt == 0);
        Player player = plate.Player;
        const string dialog = "Canvas/PanePlayerDialogs/PaneFielderDialog/";

        string shown = Play.Run("click " + Host.PathOf(plate.gameObject), "show");

        Assert.Contains(dialog + "NameText: " + player.NameFullNamePlate, shown);
        // The value shown includes rust (StrengthWithRusty), while the rank image follows
        // StrengthStr.
        Assert.Contains(dialog + "MuscleStrengthValueText: " + player.StrengthWithRusty.ToString("00"), shown);
        AssertRankSprite(player.StrengthStr, Find<Image>(dialog + "MuscleStrengthRankImage"));
        // The value text is coloured by its rank through the dialog's own colour table.
        Assert.Equal(PanePlayerDialogs.Instance.GetColorForRank(player.StrengthStr), Find<Text>(dialog + "MuscleStrengthValueText").color);
        // Only skills whose enum value is 20 or less get an element in the skill list.
        Assert.Equal(player.SpecialSkills.Keys.Count(k => (int)k <= 20),
            Host.FindPath(dialog + "SpecialSkillContents").GetComponentsInChildren<SpecialSkillElement>().Length);
        // The model is scaled by Height / 170, so 170 gives 1.0 and 187 gives 1.1; compared to 3
        // decimals.
        Assert.Equal(player.Height / 170f, Find<Transform>(dialog + "ModelChanger").localScale.y, 3);
        Assert.NotNull(Find<SkinnedMeshRenderer>(dialog + "ModelChanger/BodyRenderer").material.mainTexture);
        // A clear colour hides the badge while the student has no role.
        Assert.Equal(Color.clear, Find<Image>(dialog + "CaptainImage").color);

        // Closes at most ten advice pages, so the loop ends even if the message pane stays open.
        for (int i = 0; i < 10 && Object.FindObjectOfType<PaneEventMessageScript>() != null; i++)
        {
            Play.Run("call PaneEventMessageScript.OnBtnNext");   // 初めて開いた時のアドバイス
        }
        shown = Play.Run("click " + dialog + "NominatedAsSubCaptainButton", "show");
        Assert.Contains("Message: " + player.NameFirst + "君を副主将に指名しますか？", shown);
        // Yes confirms the nomination and OK closes the message that follows.
        Play.Run("call ModalPanel.OnBtnYesClicked", "call ModalPanel.OnBtnOkClicked");

        Assert.Equal(2, player.CaptainInt);
        // Sprite index 1 is the vice captain badge; index 0 is the captain's (checked in the
        // graduation test).
        Assert.Equal("CaptainSprites[1]", Find<Image>(dialog + "CaptainImage").sprite.name);
        Assert.Equal(Color.white, Find<Image>(dialog + "CaptainImage").color);
        // The new vice captain becomes selectable as a leader for training place 6.
        Assert.Contains(Find<Dropdown>("Canvas/PaneTrainPlace6/SelectLeader").options, o => o.text == player.NameFull);

        int position = player.TrainingPosition;
        Play.Run("click " + dialog + "UtilPositionChangeButton");
        // The button cycles positions 1 to 7: position % 7 + 1 turns 3 into 4 and 7 back into 1.
        Assert.Equal(position % 7 + 1, player.TrainingPosition);
        // The plate in the training field is recoloured to match the new position.
        Assert.Equal(PanePlayerDialogs.Instance.GetPositionColor(player.TrainingPosition),
            Host.FindPath(Host.PathOf(plate.gameObject) + "/BackGroundImage").GetComponent<Image>().color);

        // 右の矢印で投手情報のページ、その左の矢印で野手情報に戻る
        shown = Play.Run("click " + dialog + "FeedRightButton", "show");
        Assert.Contains("PanePitcherDialog/BallSpeedText: " + ((Pitcher)player).GetBallSpeed() + "km/h", shown);
        // The pitcher page replaces the fielder page, so no fielder path is left in the dump.
        Assert.DoesNotContain(dialog, shown);
        Assert.Contains(dialog + "NameText: ", Play.Run("click Canvas/PanePlayerDialogs/PanePitcherDialog/FeedLeftButton", "show"));
    }

    [Fact]
    public void StudentListHasARowPerStudentAndGoesBack()
    {
        Play.NewGameWithoutTutorial();
        Player first = GameData.GetMyActivePlayers()[0];
        // With 12 plate appearances, 10 at bats, 3 hits, 2 walks, CountRuida 5 and 1 home run, the
        // row shows .300 (3/10), .417 ((3+2)/12), .500 (5/10) and OPS .917.
        PlayerRecord record = first.PlayerRecord;
        (record.BatterBox, record.CountBat, record.CountHit, record.Count4Ball, record.CountRuida, record.CountHomeRunTotal) = (12, 10, 3, 2, 5, 1);

        string shown = Play.Run("call Main.OnBtnInfoClicked", "call PaneInfoScript.OnBtnStudentList", "show");

        // The student list is its own scene, not a pane of the training scene.
        Assert.StartsWith("scene: RecordScene", shown);
        Assert.Contains("Canvas/TitleText: 生徒一覧", shown);
        // Only the Row lines are kept; there is one per active student.
        var rows = shown.Split('\n').Where(l => l.StartsWith("Canvas/Content/Row")).ToList();
        Assert.Equal(GameData.GetMyActivePlayers().Count, rows.Count);
        // 打数 安打 本塁打 打点 盗塁 打率 出塁率 長打率 OPS 投球回 奪三振 防御率
        Assert.Equal("Canvas/Content/Row0: " + first.NameFull + " " + first.GetGrade(GameData.NowYear) + "年 10 3 1 0 0 .300 .417 .500 .917 0 0 -", rows[0]);

        // Back returns to the training scene.
        Assert.StartsWith("scene: TrainingScene", Play.Run("call RecordSceneScript.OnBtnBack", "show"));
    }

    [Fact]
    public void GraduatesAppearInTheAlumniListAndANewCaptainCanBeNamed()
    {
        Play.NewGameWithoutTutorial();
        // 4月 (1年目) まで週を進めると、最初の2年生が3年生になる
        Play.Run("call AdvanceDates.OnUpButtonClick");
        // Stops once the date reaches year 1, week 2; the cap of 8 weeks ends the loop even if
        // that date is never reached, and the asserts below then fail.
        for (int week = 0; week < 8 && (GameData.NowYear < 1 || GameData.NowWeek < 2); week++)
        {
            // Each week: advance, confirm the dialog, close the training result.
            Play.Run("call AdvanceDates.OnAdvanceDateButtonClick", "call ModalPanel.OnBtnYesClicked", "call PaneTrainResultScript.OnBtnClose");
            // Closes at most ten message pages raised by the week.
            for (int i = 0; i < 10 && Object.FindObjectOfType<PaneEventMessageScript>() != null; i++)
            {
                Play.Run("call PaneEventMessageScript.OnBtnNext");
            }
        }
        var thirdYears = GameData.GetMyPlayers().Where(p => p.GetGrade(GameData.NowYear) == 3).ToList();
        Assert.NotEmpty(thirdYears);
        // The captain must be a third-year so that graduation empties the captain slot used at the
        // end.
        Assert.Contains(GameData.GetCaptain(), thirdYears);

        // 3年生の投手の記録 (9回 自責点3 奪三振5) は OB 一覧にも
        PlayerRecord record = thirdYears[0].PlayerRecord;
        (record.ThrowIning, record.EarnedRun, record.CountGetStrike) = (9, 3, 5);

        // 引退の日の出来事 (本来は夏の大会のあと): 3年生が卒業する
        Play.Run("call TrainingSceneScript.ShowGraduateMessage", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext");
        // Opened after the graduation messages, so the leavers are already in the alumni list.
        string shown = Play.Run("call Main.OnBtnInfoClicked", "call PaneInfoScript.OnBtnOBList", "show");

        Assert.Contains("Canvas/TitleText: OB一覧", shown);
        var rows = shown.Split('\n').Where(l => l.StartsWith("Canvas/Content/Row")).ToList();
        // Drops the leading path token and joins the next two tokens, name and graduating year,
        // and compares them in order with the third-years, so row order must match GetMyPlayers
        // order.
        Assert.Equal(thirdYears.Select(p => p.NameFull + " 1年度"), rows.Select(r => string.Join(" ", r.Split(' ').Skip(1).Take(2))));
        // The last column is the career path, which must be filled for each graduate.
        Assert.All(rows, r => Assert.NotEqual("-", r.Split(' ').Last()));   // 進路
        // 9 innings, 5 strikeouts and ERA 3 × 9 / 9 = 3.00 appear together in that graduate's row.
        Assert.Contains(" 9 5 3.00 ", rows.Single(r => r.Contains(": " + thirdYears[0].NameFull + " ")));

        // 主将が卒業したので、新しい主将を選べる
        Play.Run("call RecordSceneScript.OnBtnBack");
        // Any second-year can take the now free captain slot.
        var plate = Object.FindObjectsOfType<Training.DraggableRawPlayerTr>().First(r => r.Player.GetGrade(GameData.NowYear) == 2);
        Play.Run("click " + Host.PathOf(plate.gameObject));
        for (int i = 0; i < 10 && Object.FindObjectOfType<PaneEventMessageScript>() != null; i++)
        {
            Play.Run("call PaneEventMessageScript.OnBtnNext");
        }
        Play.Run("click Canvas/PanePlayerDialogs/PaneFielderDialog/NominatedAsCaptainButton", "call ModalPanel.OnBtnYesClicked");
        Assert.Same(plate.Player, GameData.GetCaptain());
        // Sprite index 0 is the captain badge.
        Assert.Equal("CaptainSprites[0]", Find<Image>("Canvas/PanePlayerDialogs/PaneFielderDialog/CaptainImage").sprite.name);
    }

    [Fact]
    public void SystemMenuOpensWithEscapeAndQuitsOnlyOnYes()
    {
        Play.NewGameWithoutTutorial();
        GameObject paneSystem = Host.FindPath("Canvas/PaneSystem");

        Play.Run("key Escape");
        // Escape toggles the system pane: the first press opens it and the second closes it.
        Assert.True(paneSystem.activeSelf);
        Play.Run("key Escape");
        Assert.False(paneSystem.activeSelf);
        // The host reports the OpenURL call as text instead of opening a browser; carriage returns
        // are removed so the check doesn't depend on the line ending.
        Assert.Equal("OpenURL: http://baseball-help.example/game/baseball/help/training.html\n", Play.Run("key LeftControl H").Replace("\r", ""));
        Play.Run("key LeftControl I");
        Assert.True(Host.FindPath("Canvas/PaneInfo").activeSelf);

        Play.Run("key Escape");
        string shown = Play.Run("call PaneSystemScript.OnBtnCloseClicked", "show");
        Assert.Contains("Canvas/ModalPanel/ModalPanelObject/Message: ゲームを終了しますか?", shown);
        Play.Run("call ModalPanel.OnBtnNoClicked");
        // Host.Quit records a quit request; No leaves it unset and only Yes sets it.
        Assert.False(Host.Quit);
        Play.Run("call PaneSystemScript.OnBtnCloseClicked", "call ModalPanel.OnBtnYesClicked");
        Assert.True(Host.Quit);
    }

    [Fact]
    public void SystemMenuGoesBackToTheTitle()
    {
        Play.NewGameWithoutTutorial();

        Play.Run("key Escape", "call PaneSystemScript.OnBtnStartClicked");

        // Choosing start in the system menu loads the title scene.
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }
}
