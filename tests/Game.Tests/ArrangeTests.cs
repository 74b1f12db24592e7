// 編成画面（ArrangeScene）: 新しいゲームから「編成」を開き、ホストのコマンドで打順・守備位置・ベンチを変える
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArrangeTests
{
    /// <summary>
    /// Path prefix of a batting-order slot; the order number is appended with no separator, so
    /// order 9 gives Canvas/PaneOrderContent/OrderField9.
    /// </summary>
    private const string Order = "Canvas/PaneOrderContent/OrderField";
    /// <summary>
    /// Path prefix of a field slot, numbered by NowPosition: a player at position 2 sits under
    /// PositionField2.
    /// </summary>
    private const string Field = "Canvas/PaneFieldContent/PositionField";
    /// <summary>
    /// Plate object under any slot; a slot path plus Plate plus Name(p) forms the exact
    /// display-name line looked for in the show dump.
    /// </summary>
    private const string Plate = "/RawPlayerArrangePrefab(Clone)";

    /// <summary>新しいゲーム（説明なし）に控えの選手を足して（試合前の助っ人と同じ作り方）、「編成」を開く</summary>
    private static string OpenArrange(int benchPlayers)
    {
        // The extra players are appended to the live player list before the scene opens, so the
        // arrange scene lists them on its bench.
        Play.NewGame();
        GameData.GetMyPlayers().AddRange(DataCreater.CreatePlayers(GameData.GetMySchool(), benchPlayers));
        // The commands run in order: the No answer gives the game without explanation, the
        // training screen's arrange button opens ArrangeScene, and the show dump is returned for
        // the assertions.
        return Play.Run("call ModalPanel.OnBtnNoClicked", "call TrainingSceneScript.BtnArrangeClick", "show");
    }

    /// <summary>
    /// Single throws unless exactly one player holds the order, so every lookup also checks that
    /// batting orders are unique.
    /// </summary>
    private static Player Batter(int order) => GameData.GetMyPlayers().Single(p => p.NowOrder == order);

    private static string Name(Player p) => "/DisplayName: " + p.NameFullNamePlate;

    [Fact]
    public void OpeningShowsTheNineBattersWithTheirPositions()
    {
        // No bench players are added, so only the nine starters have an order and a position.
        string shown = OpenArrange(0);
        Assert.Contains("scene: ArrangeScene", shown);
        for (int order = 1; order <= 9; order++)
        {
            Player p = Batter(order);
            Assert.Contains(Order + order + Plate + Name(p), shown);
            // The Position text under each order slot is the Japanese initial of that batter's
            // NowPosition.
            Assert.Contains(Order + order + "/Position/Text: " + GameDictionalies.GetPositionStrJpInitial(p.NowPosition), shown);
            Assert.Contains(Field + p.NowPosition + Plate + Name(p), shown);
        }
    }

    [Fact]
    public void SwapsOfOrderAndCatcherAreKeptAndSaved()
    {
        // One bench player is added; the Single in the bench lookup relies on exactly one player
        // having NowPosition 0.
        OpenArrange(1);
        Player ninth = Batter(9), first = Batter(1);
        Player catcher = GameData.GetMyPlayers().Single(p => p.NowPosition == 2);
        Player bench = GameData.GetMyPlayers().Single(p => p.NowPosition == 0);
        // Positions are captured before the drag to show that swapping order slots moves orders
        // only and each player keeps his position.
        int ninthPosition = ninth.NowPosition, firstPosition = first.NowPosition;

        Play.Run("drag " + Order + "9" + Plate + " " + Order + "1" + Plate);
        // Read after the order swap, so if the catcher was first or ninth this is already his new
        // order.
        int catcherOrder = catcher.NowOrder;
        // Dropping the bench plate on the catcher's field plate gives the bench player the
        // catcher's order and position 2 and sends the catcher to the bench; leaving to training
        // and reopening checks that the change survives the round trip.
        Play.Run("drag Canvas/BenchContent" + Plate + " " + Field + "2" + Plate,
            "call ArrangeSceneScript.BtnTrainingClick", "call TrainingSceneScript.BtnArrangeClick");
        string shown = Play.Run("show");

        Assert.Equal((1, ninthPosition), (ninth.NowOrder, ninth.NowPosition));
        Assert.Equal((9, firstPosition), (first.NowOrder, first.NowPosition));
        Assert.Equal((catcherOrder, 2), (bench.NowOrder, bench.NowPosition));
        // A bench player is marked by order 0 and position 0.
        Assert.Equal((0, 0), (catcher.NowOrder, catcher.NowPosition));
        Assert.Contains(Order + "1" + Plate + Name(ninth), shown);
        Assert.Contains(Order + "9" + Plate + Name(first), shown);
        Assert.Contains(Order + catcherOrder + Plate + Name(bench), shown);
        Assert.Contains(Field + "2" + Plate + Name(bench), shown);
        Assert.Contains("Canvas/BenchContent" + Plate + Name(catcher), shown);

        // その後のセーブ: Player.csv の 36 列目が守備位置、37 列目が打順
        Play.Run("call ArrangeSceneScript.BtnTrainingClick");
        Play.Save("テスト1");
        // Each row is keyed by the id in column 0, and the tuple is built as (c[37], c[36]) so it
        // lines up with (NowOrder, NowPosition); ToDictionary throws on a repeated id.
        var saved = File.ReadAllLines(Application.streamingAssetsPath + "/Save/テスト1/Player.csv")
            .Select(l => l.Split(',')).ToDictionary(c => int.Parse(c[0]), c => (int.Parse(c[37]), int.Parse(c[36])));
        Assert.Equal((1, ninthPosition), saved[ninth.Id]);
        Assert.Equal((catcherOrder, 2), saved[bench.Id]);
        Assert.Equal((0, 0), saved[catcher.Id]);
    }

    [Fact]
    public void DraggingAPositionMarkOntoAnotherSwapsPositionsAndTheFieldFollows()
    {
        OpenArrange(0);
        Player first = Batter(1), second = Batter(2);
        int firstPosition = first.NowPosition, secondPosition = second.NowPosition;

        // Dragging the Position mark rather than the plate swaps positions only, so the two
        // batters keep orders 1 and 2.
        string shown = Play.Run("drag " + Order + "1/Position " + Order + "2/Position", "show");

        Assert.Equal((1, secondPosition), (first.NowOrder, first.NowPosition));
        Assert.Equal((2, firstPosition), (second.NowOrder, second.NowPosition));
        // Field plates are placed by NowPosition, so each name must now sit in the other's field
        // slot.
        Assert.Contains(Field + secondPosition + Plate + Name(first), shown);
        Assert.Contains(Field + firstPosition + Plate + Name(second), shown);
    }

    [Fact]
    public void BenchConfigSwitchesTheTableAndTouchingAPlateShowsThePlayer()
    {
        OpenArrange(0);

        // Bench config mode changes the button caption, and clicking a plate in that mode opens
        // the fielder dialog for that batter.
        string shown = Play.Run("call ArrangeSceneScript.OnBtnBenchConfig", "click " + Order + "1" + Plate, "show");
        Assert.Contains("Canvas/TextBenchBtn: ベンチ入り決定", shown);
        Assert.Contains("PaneFielderDialog/NameText: " + Batter(1).NameFullNamePlate, shown);

        // Pointer down closes the dialog; pressing bench config again ends the mode and restores
        // the first caption.
        shown = Play.Run("call ArrangeSceneScript.OnPointerDown", "call ArrangeSceneScript.OnBtnBenchConfig", "show");
        Assert.Contains("Canvas/TextBenchBtn: ベンチ入り設定", shown);
        Assert.DoesNotContain("PaneFielderDialog/NameText", shown);
        // ダイアログの選手モデルの読み込みを待って戻る（残すと次のテストのシーン切り替えが待ち続ける）
        Assert.Contains("scene: TrainingScene", Play.Run("call ArrangeSceneScript.BtnTrainingClick", "show"));
    }

    [Fact]
    public void NineteenOnTheBenchIsRefusedAndEighteenIsAccepted()
    {
        // Ten bench players plus nine starters make nineteen, one more than the limit in the
        // refusal message.
        OpenArrange(10);

        // Leaving is refused: the scene stays and a modal states the limit.
        string shown = Play.Run("call ArrangeSceneScript.BtnTrainingClick", "show");
        Assert.Contains("scene: ArrangeScene", shown);
        Assert.Contains("Canvas/ModalPanel/ModalPanelObject/Message: ベンチ入り人数が18人を超えています。\\nベンチ入り設定をしてください。", shown);

        // The first player with NowPosition 0 is expected to be the one behind the first bench
        // plate, which is dragged out next.
        Player left = GameData.GetMyPlayers().First(p => p.NowPosition == 0);
        shown = Play.Run("call ModalPanel.OnBtnOkClicked", "drag Canvas/BenchContent" + Plate + " Canvas/OuterBenchContent",
            "call ArrangeSceneScript.BtnTrainingClick", "show");
        Assert.Contains("scene: TrainingScene", shown);
        // A player dropped outside the bench gets order and position -1; with eighteen left,
        // leaving is accepted.
        Assert.Equal((-1, -1), (left.NowOrder, left.NowPosition));
    }

    [Fact]
    public void TutorialAsksForAChangeThenExplainsThePlayerDialog()
    {
        OpenArrange(0);
        // Leaving first lets the test set the tutorial state before the arrange button is pressed
        // again.
        Play.Run("call ArrangeSceneScript.BtnTrainingClick");
        // TrainingScene のチュートリアルが「編成」を押すよう促したところ
        GameData.TutorialPhase = 6;
        // Both the phase and the waiting flag are set so the arrange scene picks up the tutorial
        // at this step.
        GameData.IsTutorialWaiting = true;

        string shown = Play.Run("call TrainingSceneScript.BtnArrangeClick", "show");
        Assert.Contains("ここで打順と守備位置を決められます。", shown);

        // The drag is the change the tutorial asked for; the next message is checked only after
        // it.
        shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext",
            "drag " + Order + "9" + Plate + " " + Order + "1" + Plate, "show");
        Assert.Contains("生徒をドラッグすると見える選手情報", shown);

        // 矢印で投手情報のページへ: 野手情報まで切り替えるよう言われ、戻すと野手情報ダイアログの説明へ
        shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "call PaneEventMessageScript.OnBtnNext",
            "click Canvas/PanePlayerDialogs/PaneFielderDialog/FeedRightButton", "show");
        Assert.Contains("PanePitcherDialog/BallSpeedText: ", shown);
        Assert.Contains("野手情報ダイアログまで切り替えてください。", shown);
        shown = Play.Run("call PaneEventMessageScript.OnBtnNext", "click Canvas/PanePlayerDialogs/PanePitcherDialog/FeedLeftButton", "show");
        Assert.Contains("今ご覧になっている野手情報ダイアログは、一番多くの情報が見られます。", shown);

        // 説明 2 ページとセンスの説明 7 ページを読むと、練習中のポジションの説明でチュートリアルは終わる
        shown = Play.Run(Enumerable.Repeat("call PaneEventMessageScript.OnBtnNext", 9).Append("show").ToArray());
        Assert.Contains("こちらで練習中のポジションがわかります。", shown);
        // Phase 99 marks the tutorial as finished.
        Assert.Equal(99, GameData.TutorialPhase);
        Assert.Contains("scene: TrainingScene", Play.Run("call ArrangeSceneScript.BtnTrainingClick", "show"));
    }
}
