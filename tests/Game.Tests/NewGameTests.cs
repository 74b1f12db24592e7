/*
 * Drives the title screen and the new-game wizard through host commands. It checks which inputs
 * each page refuses, and what the finished wizard leaves in GameData and in the Tmp CSV files. Two
 * tests call wizard rules directly: SetSchoolItems through reflection on a bare component, and the
 * manager cost through the public methods of ManagerDialogConfig.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>タイトル画面と新しいゲーム (6 ページのウィザード)、そしてその決まり (設備、監督のコスト)</summary>
public class NewGameTests
{
    [Fact]
    public void TitleScreen_NewGameButton_OpensInitialScene_OnlyAfterTexturesAreLoaded()
    {
        // シーンができて StartSceneScript.Start (テクスチャの読み込み) がまだのフレームで押す
        SynchronizationContext previous = SynchronizationContext.Current;
        try
        {
            EngineLoop.Reset();
            SceneTable.Register();
            SceneManager.LoadScene("StartScene");
            EngineLoop.Frame();
        }
        finally
        {
            // Restores the thread's previous context so the context left by the engine setup
            // doesn't stay behind for later code.
            SynchronizationContext.SetSynchronizationContext(previous);
        }
        // The first press is ignored while the textures are still loading; after that Run, the
        // same press reaches InitialScene.
        Assert.StartsWith("scene: StartScene", Play.Run("call StartSceneScript.OnBtnInitialStart", "show"));
        Assert.StartsWith("scene: InitialScene", Play.Run("call StartSceneScript.OnBtnInitialStart", "show"));
    }

    [Fact]
    public void Wizard_CreatesTheChosenSchoolManagerAndStudents_ThenOpensTraining()
    {
        Play.Boot();
        // NameFirstText is the field the surname check reads; the given name is set once here and
        // left as is.
        Play.Run("call StartSceneScript.OnBtnInitialStart", "set Canvas/NameLastText 太郎");
        // 名字が空、6 文字: ウィザードのメッセージで断り、学校選択へ進まない
        foreach (string surname in new[] { "", "長谷川山田川" })
        {
            // Both the empty name and the six-character name are refused by the five-character
            // rule.
            string refused = Play.Run("set Canvas/NameFirstText \"" + surname + "\"", "call InitialSceneScript.OnBtnNext", "show");
            Assert.Contains("Message: 名字を5文字以内で入力してください。", refused);
            // The school list is missing from the dump, so the wizard stayed on the name page.
            Assert.DoesNotContain("SchoolListContents", refused);
            Play.Run("call ModalPanel.OnBtnOkClicked");
        }

        // Switching prefecture back and forth checks that facilities are granted once, not once
        // per choice (see the ItemList check below).
        string list = Play.Run("set Canvas/NameFirstText 山田", "call InitialSceneScript.OnBtnNext",
            "set Canvas/SchoolNameDropdown 神奈川", "set Canvas/SchoolNameDropdown 沖縄", "set Canvas/SchoolNameDropdown 神奈川", "show");
        string plate = "SchoolListContents/SchoolListCellObj(Clone)#3";
        // Takes the text of plate #3 and keeps what follows ": ", which is the school name shown
        // on it.
        string chosen = list.Split('\n').Single(l => l.Contains(plate + "/Text: ")).Split(": ")[1];
        Play.Run("click Canvas/" + plate, "call InitialSceneScript.OnBtnNext");

        // 予算 ((人気 + 協力) * 3 / 2 + 10、最大 40) を超える監督の能力は断る
        string over = Play.Run("set Canvas/ManagerDialogConfig/DropBat 40", "set Canvas/ManagerDialogConfig/DropBattery 40", "set Canvas/ManagerDialogConfig/DropFielder 40",
            "call ManagerDialogConfig.IdeaOnClick 9", "call ManagerDialogConfig.HumanOnClick 9", "call InitialSceneScript.OnBtnNext", "show");
        // All three skills at 40 plus idea and humanity raised by 9 are over budget.
        Assert.Contains("Message: コストオーバーです。", over);
        // The next page's greeting is missing, so the wizard didn't advance.
        Assert.DoesNotContain("はじめまして", over);

        // Lowers the skills, idea and humanity to fit the budget, then fills the uniform page and
        // the support page, closing the two message pages after each step.
        string training = Play.Run("call ModalPanel.OnBtnOkClicked", "set Canvas/ManagerDialogConfig/DropBattery 0",
            "set Canvas/ManagerDialogConfig/DropFielder 0", "set Canvas/ManagerDialogConfig/CharacterDrop 1",
            "call ManagerDialogConfig.IdeaOnClick -9", "call ManagerDialogConfig.HumanOnClick -9",
            "call InitialSceneScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext",
            "set Canvas/ColorPicker1/ColorCodeInput #1E3A8A", "set Canvas/DropBaseDesign Stripe",
            "set Canvas/InpLogo 啓明学院KEIMEI",
            "call InitialSceneScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext",
            "call InitialSceneScript.ManagerOnClick 2", "call InitialSceneScript.OnBtnNext",
            "call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext",
            "call InitialSceneScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext", "show");

        Assert.StartsWith("scene: TrainingScene", training);
        Assert.Contains("Canvas/Panel/DspSchoolName: " + chosen + "\n", training);
        School school = GameData.GetMySchool();
        Assert.Equal(16, school.StateId);
        Assert.Equal("7,4,2", string.Join(",", school.ItemList.Select(item => item.Id)));   // 県を選び直しても設備は一度だけ
        // The bat skill stays at 40 because only battery and fielder were reset to 0.
        Assert.Equal(40, GameData.GetManager().SkillBat);
        Assert.Equal(0, GameData.GetManager().SkillBattery);
        Assert.Equal(1, GameData.GetManager().Character);
        // The colour code is read as hex bytes into Color1.
        Assert.Equal((Color)new Color32(0x1E, 0x3A, 0x8A, 255), school.Uniform.Color1);
        Assert.Equal(Uniform.Design.Stripe, school.Uniform.BaseDesign);
        // Full-width characters count 2 and half-width 1 up to 12: 啓明学院 uses 8 and KEIM 4, so the
        // last "EI" is cut.
        Assert.Equal("啓明学院KEIM", school.Uniform.Logo);   // 全角は 2、12 まで
        Assert.Equal("香月", GameData.Support.NameFirst);
        // The roster size is 7 plus popularity, e.g. popularity 3 gives 10 students.
        Assert.Equal(7 + school.Popular, GameData.GetMyPlayers().Count);
        string tmp = Application.streamingAssetsPath + "/Tmp/";
        // AllMyPlayer.csv has one line per student.
        Assert.Equal(7 + school.Popular, File.ReadAllLines(tmp + "AllMyPlayer.csv").Length);
        Assert.All(new[] { "School.csv", "Manager.csv", "Player.csv" }, f => Assert.NotEmpty(File.ReadAllText(tmp + f)));
        // The chosen school's name followed by a comma does not appear in School.csv.
        Assert.DoesNotContain(chosen + ",", File.ReadAllText(tmp + "School.csv"));
    }

    [Theory]
    [InlineData(School.SchoolType.PRIVATE, 9, "")]
    [InlineData(School.SchoolType.PRIVATE, 10, "7")]
    [InlineData(School.SchoolType.PRIVATE, 14, "7,4,2")]
    [InlineData(School.SchoolType.PRIVATE, 15, "4,3,2")]
    [InlineData(School.SchoolType.PRIVATE, 17, "4,3,1")]
    [InlineData(School.SchoolType.PRIVATE, 18, "4,3,1,2")]
    [InlineData(School.SchoolType.PUBLIC, 9, "")]
    [InlineData(School.SchoolType.PUBLIC, 12, "8,7")]
    [InlineData(School.SchoolType.PUBLIC, 17, "8,7,4,2")]
    public void SetSchoolItems_GivesFacilitiesByMoneyPlusSupport(School.SchoolType type, int sum, string itemIds)
    {
        // Money and Cooporate are split so that only their sum counts, e.g. sum 14 gives Money 9
        // and Cooporate 5.
        var school = new School { SchoolTypeEnum = type, Money = sum - 5, Cooporate = 5 };
        // SetSchoolItems is private, so it is called by reflection on a component added to a new
        // GameObject.
        typeof(InitialSceneScript).GetMethod("SetSchoolItems", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(new GameObject().AddComponent<InitialSceneScript>(), new object[] { school });
        // Ids are joined in list order, and an empty string means no facilities.
        Assert.Equal(itemIds, string.Join(",", school.ItemList.Select(item => item.Id)));
    }

    [Fact]
    public void ManagerCost_CountsIdeaHumanityAndSkillSteps_AndRefusesOnlyAboveTheBudget()
    {
        Play.Boot();
        Play.Run("call StartSceneScript.OnBtnInitialStart");
        var config = Object.FindObjectOfType<InitialConfig.ManagerDialogConfig>();
        // 14 is the budget passed with the manager; CheckCost compares the bonus total with it.
        config.ShowManager(new Manager { NameFirst = "山田", NameLast = "太郎", Idea = 2, Humanity = 3 }, 14);
        config.transform.Find("DropBat").GetComponent<Dropdown>().value = 1;
        config.transform.Find("DropBattery").GetComponent<Dropdown>().value = 6;
        config.transform.Find("DropFielder").GetComponent<Dropdown>().value = 6;
        config.transform.Find("DropRun").GetComponent<Dropdown>().value = 11;
        // 2 + 3 + ceil(1/5) + ceil(6/5) + ceil(6/7) + ceil(11/10)
        Assert.Equal(11, config.CalcNowBonus());
        config.HumanOnClick(3);
        // Humanity raised by 3 gives 14, equal to the budget.
        Assert.Equal(14, config.CalcNowBonus());
        // A total equal to the budget is accepted.
        Assert.True(config.CheckCost());
        config.IdeaOnClick(1);
        // One more idea step makes 15, over the budget of 14, so it is refused.
        Assert.False(config.CheckCost());
    }
}
