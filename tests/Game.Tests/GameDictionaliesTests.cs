/*
 * Checks lookup rules in GameDictionalies and GameCalculateUtil: training strategies are cached
 * per plan and rebuilt when the school set through GameData changes, state ids 1 to 49 all map to
 * names and to ten areas that hold enough schools for a regional bracket, and leader-to-player
 * matching follows fixed values per character pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// GameDictionalies（練習の生成、代表枠と地区）と GameCalculateUtil（リーダーとの相性）の決まり.
    /// </summary>
    public class GameDictionaliesTests
    {
        [Fact]
        public void GetTrainingStrategy_SharesOneInstancePerPlan_AndRebuildsForAnotherSchool()
        {
            School school = new School();
            // The strategies are built from the school set here; the Sprint level checked below
            // depends on that school's items.
            GameData.SetSchool(school);
            foreach (TrainingStrategy.TrainingPlan plan in Enum.GetValues(typeof(TrainingStrategy.TrainingPlan)))
            {
                // Every plan must map to a non-null strategy that carries that same plan.
                TrainingStrategy strategy = GameDictionalies.GetTrainingStrategy(plan);
                Assert.NotNull(strategy);
                Assert.Equal(plan, strategy.TrainingPlanEnum);
                // 選択肢の中から IndexOf で探すので同じインスタンス
                Assert.Same(strategy, GameDictionalies.GetTrainingStrategy(plan));
            }

            // 別の学校（新規・ロード）ではその学校の設備で作り直す: タイヤがあればダッシュは強度3
            TrainingStrategy before = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint);
            School withTire = new School();
            withTire.ItemList.Add(Item.CreateItem((int)ItemCategory.FIELD));
            GameData.SetSchool(withTire);
            TrainingStrategy after = GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint);
            // NotSame shows the lookup rebuilt its strategies for the new school instead of
            // returning the cached one.
            Assert.NotSame(before, after);
            Assert.Equal(2, before.Level);
            Assert.Equal(3, after.Level);
        }

        [Fact]
        public void EveryStateHasNameAndArea_AndAreasHaveEnoughSchoolsForTheRegionalTournament()
        {
            // State ids are exactly 1 to 49 with no gaps.
            Assert.Equal(Enumerable.Range(1, 49), GameDictionalies.StateDictionary.Keys.OrderBy(k => k));
            var statesPerArea = new Dictionary<int, int>();
            for (int stateId = 1; stateId <= 49; stateId++)
            {
                Assert.False(string.IsNullOrEmpty(GameDictionalies.GetStateName(stateId)));
                int area = GameDictionalies.GetArea(stateId);
                Assert.InRange(area, 1, 10);
                Assert.False(string.IsNullOrEmpty(GameDictionalies.GetAreaName(stateId)));
                // Counts states per area; all ten areas must turn up.
                statesPerArea[area] = statesPerArea.TryGetValue(area, out int n) ? n + 1 : 1;
            }
            Assert.Equal(10, statesPerArea.Count);

            // TournamentManager.CreateTournamentLocalFinal: 地区 1, 10 は各枠3校、4, 5, 7, 8 は自分の枠以外2校、他は1校。
            // 2回戦の表（CreateTournamentTable(..., 2, 0)）には3校以上要る
            foreach (var area in statesPerArea)
            {
                int perState = (area.Key == 1 || area.Key == 10) ? 3 : (area.Key == 4 || area.Key == 5 || area.Key == 7 || area.Key == 8) ? 2 : 1;
                // With two per state only the area's own slot drops to one: an area of three
                // states gives 1 + 2 × 2 = 5 schools, while an area with one per state needs at
                // least three states.
                int schools = perState == 2 ? 1 + (area.Value - 1) * 2 : area.Value * perState;
                Assert.True(schools >= 3, "地区 " + area.Key + " の学校が足りない");
            }
            // 北海道と東京は二つの枠だけの地区、雪国（冬の練習）は 1 北海道 2 東北 4 北信越
            Assert.Equal(2, statesPerArea[1]);
            Assert.Equal(2, statesPerArea[10]);
            Assert.Equal("北海道", GameDictionalies.GetAreaName(1));
            Assert.Equal("東京", GameDictionalies.GetAreaName(14));
            Assert.Equal("北信越", GameDictionalies.GetAreaName(18));
        }

        [Theory]
        [InlineData(1, 0, 2)]   // 王様は軍人に従いやすい
        [InlineData(0, 1, -2)]  // 逆向き
        [InlineData(2, 0, -1)]  // 正反対（王様と学者）
        [InlineData(3, 3, 1)]   // 同じ性格
        public void LeadMatching_FollowsCharacterCycle(int leaderCharacter, int playerCharacter, int expected)
        {
            Manager leader = new Manager();
            leader.Character = leaderCharacter;
            Player player = new Player();
            player.Character = playerCharacter;
            Assert.Equal(expected, GameCalculateUtil.GetLeadMatching(leader, player));
            // With the player on both sides the result is 0, even for the 3, 3 row where a Manager
            // of the same character gives 1.
            Assert.Equal(0, GameCalculateUtil.GetLeadMatching(player, player));
        }
    }
}
