using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerDialogAndRecordTests
{
    [Fact]
    public void RankColorsAndSpritesFollowRankSToG()
    {
        var dialogs = new GameObject().AddComponent<PanePlayerDialogs>();

        Assert.Equal(new Color(255 / 255f, 52 / 255f, 157 / 255f), dialogs.GetColorForRank("S"));
        Assert.Equal(new Color(149 / 255f, 149 / 255f, 149 / 255f), dialogs.GetColorForRank("G"));
        Assert.Equal(dialogs.GetColorForRank("G"), dialogs.GetColorForRank("？"));

        var ranks = new[] { "S", "A", "B", "C", "D", "E", "F", "G" };
        Assert.Equal(8, ranks.Select(r => dialogs.GetColorForRank(r)).Distinct().Count());
        var sprites = ranks.Select(r => dialogs.GetSpriteForRank(r)).ToList();
        Assert.Equal(8, sprites.Distinct().Count());
        Assert.Same(sprites[7], dialogs.GetSpriteForRank("？"));
    }

    private static Pitcher CreatePlayer(string nameFirst, string nameLast, int enterYear)
    {
        var player = new Pitcher { NameFirst = nameFirst, NameLast = nameLast, EnterYear = enterYear };
        player.PlayerRecord = new PlayerRecord();
        return player;
    }

    [Fact]
    public void StudentRowShowsGradeAndBattingFigures()
    {
        var player = CreatePlayer("山田", "太郎", GameData.NowYear - 1);
        player.PlayerRecord.BatterBox = 12;
        player.PlayerRecord.CountBat = 10;
        player.PlayerRecord.CountHit = 3;
        player.PlayerRecord.Count4Ball = 2;
        player.PlayerRecord.CountRuida = 5;
        player.PlayerRecord.CountHomeRunTotal = 1;

        var rows = RecordSceneScript.CreateRows(RecordSceneScript.Mode.Fielder, new List<Player> { player });

        Assert.Equal(new[] { "山田太郎 2年 10 3 1 0 0 .300 .417 .500 .917 0 0 -" }, rows);
    }

    [Fact]
    public void GraduateRowShowsYearPitchingFiguresAndFuturePath()
    {
        var player = CreatePlayer("佐藤", "一郎", 3);
        player.PlayerRecord.ThrowIning = 9;
        player.PlayerRecord.EarnedRun = 3;
        player.PlayerRecord.CountGetStrike = 5;
        player.PlayerRecord.FuturePathBaseEnum = PlayerRecord.FuturePathBase.RETIRE;
        player.PlayerRecord.FuturePathEnum = PlayerRecord.FuturePath.TEACHER;

        var rows = RecordSceneScript.CreateRows(RecordSceneScript.Mode.OBFielder, new List<Player> { player });

        Assert.Equal(new[] { "佐藤一郎 5年度 0 0 0 0 0 - - - - 9 5 3.00 教師" }, rows);
    }

    [Fact]
    public void TrainResultLogsOnlyChangedAbilities()
    {
        var changed = CreatePlayer("鈴木", "次郎", 0);
        changed.Id = 1;
        var unchanged = CreatePlayer("高橋", "三郎", 0);
        unchanged.Id = 2;
        GameData.SetMyPlayers(new List<Player> { changed, unchanged });
        var before = new List<Player> { changed.Clone(), unchanged.Clone() };

        changed.SkillBant += 3;
        changed.SkillOutField -= 1;
        var log = new TrainingResultLog();
        new GameObject().AddComponent<TrainingResult.PaneTrainResultScript>().CheckAndAddLogs(before, log);

        Assert.Equal("バント +3／外野守備 -1\n", log.Log[changed]);
        Assert.False(log.Log.ContainsKey(unchanged));
    }
}
