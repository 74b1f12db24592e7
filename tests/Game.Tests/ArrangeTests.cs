// 編成画面（ArrangeScene）: ベンチ入り人数の制限、打順の入れ替え、守備位置の入れ替え
using System.Collections.Generic;
using System.Reflection;
using Arrange;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ArrangeTests
{
    private ArrangeSceneScript scene;
    private readonly List<Player> players = new List<Player>();

    /// <summary>
    /// 編成画面を作る: スタメン9人（i番打者が守備位置 10-i）、ベンチ benchCount 人
    /// </summary>
    private void BuildScene(int benchCount)
    {
        EngineLoop.Reset();
        GameData.TutorialPhase = 99;
        GameData.IsTutorialWaiting = false;
        for (int i = 1; i <= 9 + benchCount; i++)
        {
            var p = new Player { NameFirst = "選手", NameLast = i.ToString(), TrainingPosition = 1 };
            p.NowOrder = i <= 9 ? i : 0;
            p.NowPosition = i <= 9 ? 10 - i : 0;
            players.Add(p);
        }
        GameData.SetMyPlayers(players);

        SceneContent.MakeRoot("ModalPanel", typeof(ModalPanel));
        GameObject root = SceneContent.MakeRoot("Canvas", typeof(ArrangeSceneScript));
        for (int i = 1; i <= 9; i++)
        {
            root.transform.Find("PaneOrderContent/OrderField" + i).gameObject.AddComponent<OrderField>();
            GameObject mark = root.transform.Find("PaneOrderContent/OrderField" + i + "/Position").gameObject;
            mark.AddComponent<DropOrderPositionScript>();
            mark.AddComponent<DraggablePositionEg>();
            root.transform.Find("PaneFieldContent/PositionField" + i).gameObject.AddComponent<DropFieldPositionScript>();
        }
        root.transform.Find("BenchContent").gameObject.AddComponent<DropFieldBenchArrange>();
        root.transform.Find("OuterBenchContent").gameObject.AddComponent<DropFieldBenchArrange>();
        GameObject plate = root.transform.Find("RawPlayerArrangePrefab").gameObject;
        plate.AddComponent<DraggableRawPlayer>();
        plate.AddComponent<DropFieldPlayerScript>();

        // Start は BGM（タイトル画面のオブジェクト）を使うので呼ばず、配置だけを作る
        scene = root.GetComponent<ArrangeSceneScript>();
        scene.enabled = false;
        typeof(ArrangeSceneScript).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, scene);
        scene.StartCommon(false);
    }

    private Transform Find(string path) => scene.transform.Find(path);

    /// <summary>
    /// from を to へドラッグ＆ドロップする（Unity の EventSystem と同じ順に呼ぶ）
    /// </summary>
    private static void DragAndDrop(GameObject from, IDropHandler to)
    {
        var data = new PointerEventData(EventSystem.current) { pointerDrag = from, position = new Vector2(100f, 100f) };
        from.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
        from.GetComponent<IDragHandler>().OnDrag(data);
        to.OnDrop(data);
        from.GetComponent<IEndDragHandler>().OnEndDrag(data);
        EngineLoop.Frame();
        EngineLoop.Frame();
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void BenchOver18IsRefusedUntilOneLeavesTheBench()
    {
        BuildScene(10);
        GameObject message = ModalPanel.Instance().ModalPanelObject;

        scene.BtnTrainingClick();
        Assert.True(message.activeSelf);

        message.SetActive(false);
        DragAndDrop(Find("BenchContent").GetChild(0).gameObject, Find("OuterBenchContent").GetComponent<DropFieldBenchArrange>());
        Assert.Equal(-1, players[9].NowPosition);
        scene.BtnTrainingClick();
        Assert.False(message.activeSelf);
    }

    [Fact]
    public void DroppingABatterOnAnotherSwapsTheOrderAndKeepsPositions()
    {
        BuildScene(0);
        var first = Find("PaneOrderContent/OrderField1").GetComponent<OrderField>().GetSetDraggableRawPlayerInChildren();
        var second = Find("PaneOrderContent/OrderField2").GetComponent<OrderField>().GetSetDraggableRawPlayerInChildren();

        DragAndDrop(first.gameObject, second.GetComponent<DropFieldPlayerScript>());

        Assert.Equal((2, 9), (players[0].NowOrder, players[0].NowPosition));
        Assert.Equal((1, 8), (players[1].NowOrder, players[1].NowPosition));
        Assert.Same(players[0], Find("PaneOrderContent/OrderField2").GetComponent<OrderField>().GetSetDraggableRawPlayerInChildren().Player);
    }

    [Fact]
    public void DroppingAPositionMarkOnAnotherSwapsPositionsAndTheFieldFollows()
    {
        BuildScene(0);
        var first = Find("PaneOrderContent/OrderField1").GetComponent<OrderField>().GetSetDropOrderPositionInChildren();
        var second = Find("PaneOrderContent/OrderField2").GetComponent<OrderField>().GetSetDropOrderPositionInChildren();

        DragAndDrop(first.gameObject, second);

        Assert.Equal((1, 8), (players[0].NowOrder, players[0].NowPosition));
        Assert.Equal((2, 9), (players[1].NowOrder, players[1].NowPosition));
        Assert.Same(players[0], Find("PaneFieldContent/PositionField8").GetComponentInChildren<DraggableRawPlayer>().Player);
        Assert.Same(players[1], Find("PaneFieldContent/PositionField9").GetComponentInChildren<DraggableRawPlayer>().Player);
    }
}
