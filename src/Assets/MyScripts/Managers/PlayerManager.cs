/*
 * Moves rival schools' rosters on between seasons and before tournaments, working on one list of
 * rival players that PlayerDao loads unless the caller passes it in. The swap keeps each school's
 * two newest entry classes, shifts their EnterYear relative to GameData.NowYear, and replaces
 * older players with new ones that reuse the freed Ids. Growth adds manager skills, position data
 * and player growth, picks the ace and training positions, and stores batting and pitching totals
 * on each School. Both paths merge results into the shared list by Id through UpdatePlayers before
 * it is saved.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 選手に関する処理を纏めたクラス
/// </summary>
public class PlayerManager
{
    /// <summary>
    /// 次年度に向けて対戦相手の学校データを入れ替える
    /// </summary>
    /// <param name="otherSchools"></param>
    public static void SwapOtherSchoolPlayers(List<School> otherSchools, List<Player> allPlayers = null, bool doSave = true)
    { 
        PlayerDao playerDao = new PlayerDao();
        // A caller that passes its own list can chain the swap and the growth on the same objects.
        // With doSave false, it saves once at the end.
        if(allPlayers == null)
        {
            allPlayers = playerDao.LoadAllOtherPlayers();
        }
        foreach(School otherSchool in otherSchools)
        {
            SwapOtherSchoolPlayers(otherSchool, allPlayers);
        }
        if(doSave)
            playerDao.SaveTmpPlayers(allPlayers, true);
    }

    /// <summary>
    /// 他校メンバーを成長させる
    /// </summary>
    /// <param name="otherSchools">成長させる学校</param>
    /// <param name="allPlayers">成長させる学校のデータがセットされた選手リスト。ない場合はnull</param>
    public static void GrowOtherSchools(List<School> otherSchools, List<Player> allPlayers = null)
    {
        PlayerDao playerDao = new PlayerDao();
        SchoolDao schoolDao = new SchoolDao();
        if (allPlayers == null)
        {
            allPlayers = playerDao.LoadAllOtherPlayers();
        }
        // The special ball table is built once and shared by every school in the loop.
        var specialBallGachaDictionary = DataCreater.CreateSpecialBallGacha();
        foreach (School school in otherSchools)
        {
            GrowOtherSchool(school, allPlayers, specialBallGachaDictionary);
        }
        // Players and schools are saved only after every school is processed. The schools carry
        // the TmpBat and TmpBattery that GrowOtherSchool just set.
        playerDao.SaveTmpPlayers(allPlayers, true);
        schoolDao.SaveUpdatedSchools(otherSchools);
    }

    /// <summary>
    /// 入れ替え実行処理。指定学校のメンバーのうち、一年生ではないもの（エースandサブキャラ）はデータを学年を一年戻したものを保存し、一年生は新メンバーの生成データを上書きで保存する。
    /// </summary>
    /// <param name="otherSchool">入れ替えを行う別学校</param>
    /// <param name="allPlayers">入れ替え対象を含む全学校選手データ</param>
    private static void SwapOtherSchoolPlayers(School otherSchool, List<Player> allPlayers)
    {
        List<Player> otherSchoolPlayers = allPlayers.FindAll(item => item.SchoolBelong.Id == otherSchool.Id);
        List<Player> updateTargetPlayers = new List<Player>();
        int maxEnterYear = -1;
        foreach(Player player in otherSchoolPlayers)
        {
            if (maxEnterYear < player.EnterYear)
            {
                maxEnterYear = player.EnterYear;
            }
        }
        List<int> idsAdd = new List<int>();
        foreach(Player player in otherSchoolPlayers)
        {
            // Players from the newest entry year and the one before it stay. Older ones are
            // replaced: if the newest is 10, years 10 and 9 stay and 8 or lower go.
            if (player.EnterYear >= maxEnterYear - 1)
            {
                updateTargetPlayers.Add(player);
            }
            else
            {
                idsAdd.Add(player.Id);
            }
        }
        foreach(Player player in updateTargetPlayers)
        {
            //データを一年戻す
            player.EnterYear = GameData.NowYear - (maxEnterYear - player.EnterYear + 1);
        }
        // As many new players are made as were dropped, and each takes one dropped Id.
        // UpdatePlayers then overwrites those entries in place instead of growing the list.
        List<Player> newPlayers = DataCreater.CreatePlayers(otherSchool, idsAdd.Count);
        int count = 0;
        foreach(Player newPlayer in newPlayers)
        {
            newPlayer.Id = idsAdd[count];
            newPlayer.EnterYear = GameData.NowYear;
            count++;
        }
        updateTargetPlayers.AddRange(newPlayers);
        UpdatePlayers(updateTargetPlayers, allPlayers);
    }

    /// <summary>
    /// 指定チームのInit終わりの状態のプレイヤーデータを成長
    /// </summary>
    /// <param name="otherSchool"></param>
    /// <param name="allPlayers"></param>
    private static void GrowOtherSchool(School otherSchool, List<Player> allPlayers, Dictionary<Pitcher.ArmAngle, List<SpecialBall>> specialBallGachaDictionary)
    {
        ManagerDao managerDao = new ManagerDao();
        Manager manager = managerDao.LoadManager(otherSchool);
        List<Player> otherPlayers = allPlayers.FindAll(item => item.SchoolBelong.Id == otherSchool.Id);
        DataCreater.AddOtherSkill(manager);//追加技能を付与
        DataCreater.AddPositionData(otherPlayers, specialBallGachaDictionary);
        foreach(Player player in otherPlayers)
        {
            DataCreater.GrowOtherPlayer(player, manager, otherSchool);
        }
        DataCreater.DecideAce(otherPlayers);//投手のポジションを設定して各投手のNowPositionを更新

        int count = 0;
        foreach(Player player in otherPlayers)
        {
            // Positions 0 and 1, and players already training at their current position, are
            // skipped. Positions 7 and up all map to 7. The loop stops after three players have
            // actually been changed.
            if(player.NowPosition > 1 && player.NowPosition != player.TrainingPosition)
            {
                if (player.NowPosition < 7)
                {
                    player.TrainingPosition = player.NowPosition;
                }
                else
                {
                    player.TrainingPosition = 7;
                }
                count++;
            }
            if(count >= 3)
            {
                break;
            }
        }

        UpdatePlayers(otherPlayers, allPlayers);
        // Totals are taken after the ace and positions are set, so they reflect this growth step.
        otherSchool.TmpBat = otherSchool.GetSchoolBatting(otherPlayers);
        otherSchool.TmpBattery = otherSchool.GetSchoolPitching(otherPlayers);
    }

    /// <summary>
    /// Each player in the first list replaces the entry with the same Id in the second list, or is
    /// appended if the Id is absent. The stored values are the first list's object references.
    /// </summary>
    public static void UpdatePlayers(List<Player> nowPlayers, List<Player>updateTargetPlayers)
    {
        foreach(Player nowPlayer in nowPlayers)
        {
            int updateIndex = updateTargetPlayers.FindIndex(n => n.Id == nowPlayer.Id);
            if(updateIndex >= 0)
            {
                updateTargetPlayers[updateIndex] = nowPlayer;
            }
            else
            {
                updateTargetPlayers.Add(nowPlayer);
            }
        }
    }
}
