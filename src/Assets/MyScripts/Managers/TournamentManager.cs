/*
 * Builds and runs knockout tournaments held in the static TournamentTable, which maps round
 * numbers starting at 1 to lists of TournamentGame. The Create methods load rival schools, update
 * or grow them, and seed a bracket whose first game pairs the own school (GameData.GetMySchool())
 * with a rival. TournamentToSchedule turns the own school's unplayed games into GameSchedule
 * entries. DoOtherGames simulates the other unplayed games with GameControler, moving winners into
 * new next-round games and adjusting school popularity, then writes popularity back through
 * SchoolDao. IsTournamentEnd and IsCreatingTournament are shared flags set along this path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// トーナメントに関する処理を纏めたクラス
/// </summary>
public class TournamentManager
{
    /// <summary>
    /// Reset whenever a table is built, and set once DoOtherGames has gone through the remaining
    /// games.
    /// </summary>
    public static bool IsTournamentEnd = false;
    /// <summary>
    /// Set to false at the end of each Create method.
    /// </summary>
    public static bool IsCreatingTournament = false;
    /// <summary>
    /// CreateTournamentTable fills rounds 1 to maxRound - 1. Later rounds are added by DoOtherGame
    /// as winners advance.
    /// </summary>
    public static Dictionary<int, List<TournamentGame>> TournamentTable = new Dictionary<int, List<TournamentGame>>();

    /// <summary>
    /// Both values are subtracted from each school's lot weight in CreateLotSchools. The higher one
    /// is tried first, and the lower one is the fallback when no school stays above zero.
    /// </summary>
    private const int GACHA_HIGH_BAT = 174;
    private const int GACHA_LOW_BAT = 120;
    /// <summary>
    /// Exclusive upper bound, so each school's tiebreak value is 0 to 9.
    /// </summary>
    private const int RANDOM_LOTTERY_VALUE_TOP = 10;

    /// <summary>
    /// トーナメントの存在有無
    /// </summary>
    /// <returns></returns>
    public static bool IsExistTournament()
    {
        //TournamentTableが0件でないならば存在する
        return TournamentTable.Count > 0;
    }
    #region 新規のトーナメント作成

    /// <summary>
    /// 県内予選
    /// </summary>
    /// <param name="stateId"></param>
    /// <param name="isSheed">シードか</param>
    public static void CreateTournamentLocal(int stateId, bool isSheed)
    {
        TournamentTable = new Dictionary<int, List<TournamentGame>>();
        SchoolDao schoolDao = new SchoolDao();
        List<School> otherSchools = schoolDao.LoadSchools(stateId);
        // Rivals are grown before seeding, so Compare sees the TmpBat and TmpBattery that growth
        // writes onto these same School objects.
        PlayerManager.GrowOtherSchools(otherSchools);
        bool isAddBye = false;
        int maxRound = GetMaxRound(stateId, isSheed);
        // A seeded start has fewer rounds than an unseeded one in most groups: a stateId in the
        // first group gives 4 against 5, which turns isAddBye on. Ids in the fallback group give 5
        // both ways, so no bye is added.
        if (maxRound < GetMaxRound(stateId, false))//予選からなら不戦勝あり
        {
            isAddBye = true;
        }
        // isAddBye goes into CreateTournamentTable's isSheed parameter, ends up on every game's
        // IsSheed, and is later used by DoOtherGame to find the final round.
        CreateTournamentTable(otherSchools, maxRound, stateId, isAddBye);//残党数の算出方法はCreateTournamentTableを参照
        IsCreatingTournament = false;
    }

    /// <summary>
    /// 全国大会
    /// </summary>
    public static void CreateTournamentLocalFinal(int skipStateId)
    {
        TournamentTable.Clear();
        SchoolDao schoolDao = new SchoolDao();
        List<School> partiSchools = schoolDao.LoadSeedSchools(GameData.GetMySchool());
        UpdateOtherSchools(partiSchools);
        List<School> roundOneSchools = new List<School>();
        // Walks state ids 1 to 49 and uses only those in the same area as skipStateId.
        for (int i = 1; i < 50; i++)
        {
            if(GameDictionalies.GetArea(i) == GameDictionalies.GetArea(skipStateId))//省内の学校
            {
                // Ids already taken for this state, starting with the own school, so no school is
                // drawn twice for one state and the own school is never drawn.
                List<int> stateSchool = new List<int>();
                stateSchool.Add(GameData.GetMySchool().Id);
                School sc1 = GetFinalSchool(i, partiSchools, stateSchool);
                roundOneSchools.Add(sc1);
                stateSchool.Add(sc1.Id);
                // States in areas 1 and 10 send three schools. States in areas 4, 5, 7 and 8 send
                // two, except the own school's state. Every other state sends one.
                bool cond = i != GameData.GetMySchool().StateId && (GameDictionalies.GetArea(i) == 4 || GameDictionalies.GetArea(i) == 5 || GameDictionalies.GetArea(i) == 7 || GameDictionalies.GetArea(i) == 8);
                if (GameDictionalies.GetArea(i) == 1 || GameDictionalies.GetArea(i) == 10 || cond)
                {
                    School sc2 = GetFinalSchool(i, partiSchools, stateSchool);
                    roundOneSchools.Add(sc2);
                    stateSchool.Add(sc2.Id);
                    if (GameDictionalies.GetArea(i) == 1 || GameDictionalies.GetArea(i) == 10)
                    {
                        School sc3 = GetFinalSchool(i, partiSchools, stateSchool);
                        roundOneSchools.Add(sc3);
                        stateSchool.Add(sc3.Id);
                    }
                }
            }
        }
        // stateId 0 makes later GetMaxRound calls use the month-based rule instead of a
        // prefecture's round count.
        CreateTournamentTable(roundOneSchools, 2, 0);//残党数の算出方法はCreateTournamentTableを参照
        // Creates data for bracket schools that have none saved yet, then swaps and grows every
        // school.
        CreateTournamentSchools();
        IsCreatingTournament = false;
    }

    public static void CreateTournamentFinal(int skipStateId, int maxRound)
    {
        TournamentTable.Clear();
        SchoolDao schoolDao = new SchoolDao();
        List<School> partiSchools = schoolDao.LoadSeedSchools(GameData.GetMySchool());
        UpdateOtherSchools(partiSchools);
        List<School> roundOneSchools = new List<School>();
        for (int i = 1; i < 50; i++)
        {
            // One drawn school per state, skipping only skipStateId. Duplicates are removed later
            // in CreateTournamentTable.
            if (i != skipStateId)
            {
                School sc1 = GetFinalSchool(i, partiSchools);
                roundOneSchools.Add(sc1);
            }
        }
        CreateTournamentTable(roundOneSchools, maxRound, 0);
        CreateTournamentSchools();
        IsCreatingTournament = false;
    }

    /// <summary>
    /// 新規トーナメント、途中参入学校のスカウト力計算に使用する。
    /// </summary>
    /// <param name="otherSchools"></param>
    private static void UpdateOtherSchools(List<School> otherSchools)
    {
        SchoolDao schoolDao = new SchoolDao();
        List<School> allSchools = schoolDao.LoadAllSchools();
        // Copies Popular, Cooporate and Money from the saved school with the same Id. These values
        // feed the lot weights in CreateLotSchools and the ordering in Compare.
        foreach(var otherSchool in otherSchools)
        {
            foreach (var school in allSchools)
            {
                if (otherSchool.Id == school.Id)
                {
                    otherSchool.Popular = school.Popular;
                    otherSchool.Cooporate = school.Cooporate;
                    otherSchool.Money = school.Money;
                }
            }
        }
    }

    /// <summary>
    /// トーナメントの学校を作成する。
    /// トーナメント参加校のトーナメントデータを作成する。また、マネージャーも必要な分。選手も。
    /// 作成に使用するトーナメント表はCreateTournamentLocaLでデータが作成されていることが前提
    /// </summary>
    private static void CreateTournamentSchools()
    {
        //残り全てのほかの学校を作成する。
        List<School> partiSchools = new List<School>();
        // Collects every rival from every round. A school seen in several games is added more than
        // once, which only matters for the Id check below.
        foreach(var games in TournamentTable.Values)
        {
            foreach(var game in games)
            {
                if(game.TeamTop.Id != GameData.GetMySchool().Id)
                {
                    partiSchools.Add(game.TeamTop);
                }
                if (game.TeamBottom.Id != GameData.GetMySchool().Id)
                {
                    partiSchools.Add(game.TeamBottom);
                }
            }
        }

        List<School> roundSchools = new List<School>();
        foreach(var game in TournamentTable[1])
        {
            if(game.TeamTop.Id != GameData.GetMySchool().Id)
            {
                roundSchools.Add(game.TeamTop);
            }
            if(game.TeamBottom.Id != GameData.GetMySchool().Id)
            {
                roundSchools.Add(game.TeamBottom);
            }
        }
        SchoolDao schoolDao = new SchoolDao();
        ManagerDao managerDao = new ManagerDao();
        PlayerDao playerDao = new PlayerDao();
        List<School> schools = schoolDao.LoadAllSchools();
        List<Manager> managers = new List<Manager>();
        // Managers are loaded for every saved school so the full list can be saved again with the
        // new managers appended.
        List<Player> allPlayers = playerDao.LoadAllOtherPlayers();
        foreach(var school in schools)
        {
            managers.Add(managerDao.LoadManager(school));
        }
        List<School> other2Schools = new List<School>();
        foreach(var school1 in partiSchools)
        {
            // Bracket schools whose Id is not among the saved schools are the ones that get new
            // uniforms, managers, skills and players.
            if(schools.FindIndex(item=> item.Id == school1.Id) < 0)
            {
                other2Schools.Add(school1);
            }
        }
        DataCreater.SetOtherUniforms(other2Schools);
        schools.AddRange(other2Schools);
        //とりあえずトーナメント参加校とスカウトリストの学校（availableScoolInPrefecture）を対象にデータを作成する。
        List<Manager> others2Managers = DataCreater.CreateManagerDatas(other2Schools);
        DataCreater.AddOtherSkills(others2Managers);
        managers.AddRange(others2Managers);
        // Players for the new managers are appended to the loaded rival players, so the swap and
        // growth below run on one combined list.
        allPlayers.AddRange(DataCreater.InitAllPlayerList(others2Managers, DataCreater.CreateSpecialBallGacha()));
        // Schools and managers are saved before the swap and growth. The swap gets doSave false
        // because GrowOtherSchools saves the same player list right after.
        schoolDao.SaveTmpSchools(schools);
        managerDao.SaveTmpManagers(managers);
        PlayerManager.SwapOtherSchoolPlayers(schools, allPlayers, false);
        PlayerManager.GrowOtherSchools(schools, allPlayers);
    }

    /// <summary>
    /// 全国大会で各県から出場する学校を抽選
    /// </summary>
    /// <param name="stateId"></param>
    /// <param name="otherSchools"></param>
    /// <returns></returns>
    private static School GetFinalSchool(int stateId, List<School> otherSchools, List<int> skipSchoolIds = null)
    {
        List<School> stateSchools = new List<School>();
        foreach (var otherSchool in otherSchools)
        {
            if (otherSchool.StateId == stateId)
            {
                stateSchools.Add(otherSchool);
            }
        }
        // Each school appears in the pool as many times as its weight, so the draw below picks in
        // proportion to weight. If no school clears the higher threshold, the lower one is tried.
        List<School> lotSchoolInState = CreateLotSchools(stateSchools, skipSchoolIds, GACHA_HIGH_BAT);
        if(lotSchoolInState.Count == 0)
        {
            lotSchoolInState = CreateLotSchools(stateSchools, skipSchoolIds, GACHA_LOW_BAT);
        }
        // Integer Random.Range excludes the upper bound, so the index spans exactly the pool.
        return lotSchoolInState[Random.Range(0, lotSchoolInState.Count)];
    }


    /// <summary>
    /// 相当能力を元に学校を抽選する際に使用する各学校が何個リストに入るかを算出
    /// </summary>
    /// <param name="stateSchools"></param>
    /// <param name="skipSchoolIds"></param>
    /// <param name="levelIndex"></param>
    /// <returns></returns>
    private static List<School> CreateLotSchools(List<School> stateSchools, List<int> skipSchoolIds, int levelIndex)
    {
        List<School> lotedSchools = new List<School>();
        foreach (var stateSchool in stateSchools)
        {
            if (skipSchoolIds != null)
            {
                if (skipSchoolIds.Contains(stateSchool.Id))
                {
                    continue;
                }
            }
            // Example: TmpBat 100, TmpBattery 100, TmpFielder 50, TmpRun 20, Popular 5, Money 3
            // and Cooporate 3 give 140+160+60+20+15 = 395. With the higher threshold that is 221
            // entries. A negative result becomes 0, meaning no entries.
            int lotCount = System.Math.Max(stateSchool.TmpBat * 7 / 5 + stateSchool.TmpBattery * 8 / 5 + stateSchool.TmpFielder * 6 / 5 + stateSchool.TmpRun + stateSchool.Popular * (stateSchool.Money + stateSchool.Cooporate) / 2 - levelIndex, 0);
            for (int k = 0; k < lotCount; k++)
            {
                lotedSchools.Add(stateSchool);
            }
        }
        return lotedSchools;
    }

    /// <summary>
    /// 重複した学校を削除
    /// </summary>
    /// <param name="otherSchools"></param>
    /// <returns></returns>
    private static List<School> RemoveDupulicated(List<School> otherSchools)
    {
        List<School> removedSchool = new List<School>();
        foreach(var otherSchool in otherSchools)
        {
            // Duplicates are found through School's Equals, so the same object listed twice
            // collapses to one entry, keeping first-seen order.
            if (!removedSchool.Contains(otherSchool))
            {
                removedSchool.Add(otherSchool);
            }
        }
        return removedSchool;
    }

    /// <summary>
    /// 実力が横並びになりがちなので、ランダムな値を事前に割り振って、並べる際にはこの値を使用する。
    /// </summary>
    /// <param name="otherSchools"></param>
    private static void PutRandomLotteryValues(List<School> otherSchools)
    {
        foreach(School otherSchool in otherSchools)
        {
            // Integer range, so each value is 0 to 9. It is added to the score in Compare to break
            // ties.
            otherSchool.RandomLotteryValue = Random.Range(0, RANDOM_LOTTERY_VALUE_TOP);
        }
    }

    /// <summary>
    /// 本番のトーナメント表を作成
    /// </summary>
    /// <param name="otherSchools">バイである学校を除いた、それ以外のトーナメントに参加する学校。各県がドラフトで選出。</param>
    /// <param name="maxRound">トーナメントのラウンド数</param>
    /// <param name="stateId">県番号。全国大会の際は0を入れる</param>
    private static void CreateTournamentTable(List<School> otherSchools,int maxRound, int stateId, bool isSheed = false)
    {
        IsTournamentEnd = false;
        // Duplicates are dropped and fresh tiebreak values are drawn before sorting, so the order
        // can change on every build.
        otherSchools = RemoveDupulicated(otherSchools);
        PutRandomLotteryValues(otherSchools);
        System.Comparison<School> comparison = new System.Comparison<School>(Compare);
        // Compare returns the first school's score minus the second's, so the list is sorted
        // ascending: weakest first, strongest last.
        otherSchools.Sort(comparison);
        int gameId = 1;

        List<TournamentGame> roundOne = new List<TournamentGame>();
        // Round 1 always starts with the own school against one rival. The loop below adds one
        // more game to round 1 and one game to each later round.
        TournamentGame roundOneFirstGame = new TournamentGame();
        roundOneFirstGame.Id = gameId;
        roundOneFirstGame.StateId = stateId;
        roundOneFirstGame.IsSheed = isSheed;
        gameId++;
        //片方の山のスコアが高くなりすぎないように調整
        int ranScope = 0;
        if (maxRound > 2)
        {
            // Two uniform draws from 0 to Count-4, minus Count-4, then made absolute, so small
            // indexes (weak rivals) are the most likely. With 10 rivals this is |a+b-6| with a and
            // b in 0 to 6, giving 0 to 6 with 0 most frequent.
            ranScope = System.Math.Abs(Random.Range(0, otherSchools.Count - 3) + Random.Range(0, otherSchools.Count - 3) - otherSchools.Count + 4);
        }
        else
        {
            // With two or fewer rounds, any rival except the strongest can be drawn.
            ranScope = Random.Range(0, otherSchools.Count - 1);
        }
        roundOneFirstGame.TeamTop = GameData.GetMySchool();
        roundOneFirstGame.TeamBottom = otherSchools[ranScope];
        // TeamUpper and TeamLower keep the bracket order. TeamTop and TeamBottom may be swapped
        // later for the home and away coin flip.
        roundOneFirstGame.TeamUpper = roundOneFirstGame.TeamTop;
        roundOneFirstGame.TeamLower = roundOneFirstGame.TeamBottom;
        otherSchools.Remove(roundOneFirstGame.TeamBottom);
        roundOne.Add(roundOneFirstGame);

        // Rounds are built from 1 upward, taking rivals out of the sorted list, so the strongest
        // are kept for the last rounds built. Only 2*(maxRound-1)+1 rivals are placed; for
        // example, maxRound 6 places 11, and any others in the list are left out.
        for (int i = 1; i < maxRound; i++)
        {
            List<TournamentGame> games = new List<TournamentGame>();
            if (i == 1)
            {
                games = roundOne;
            }
            TournamentGame game = new TournamentGame();
            game.Id = gameId;
            game.StateId = stateId;
            game.IsSheed = isSheed;
            gameId++;
            // The last built round takes the third-strongest remaining rival, or a random one
            // below the strongest when maxRound is 2. After that removal, index Count-1 is the
            // strongest left.
            if (i == maxRound - 1)
            {
                if (maxRound > 2)
                {
                    game.TeamTop = otherSchools[otherSchools.Count - 3];

                }
                else
                {
                    game.TeamTop = otherSchools[Random.Range(0, otherSchools.Count - 1)];
                }
                otherSchools.Remove(game.TeamTop);
                game.TeamBottom = otherSchools[otherSchools.Count - 1];
                otherSchools.Remove(game.TeamBottom);
            }
            else if (i == maxRound - 2)
            {
                // The round before that draws any rival except the top two, then takes the
                // second-strongest still left.
                game.TeamTop = otherSchools[Random.Range(0, otherSchools.Count-2)];
                otherSchools.Remove(game.TeamTop);
                game.TeamBottom = otherSchools[otherSchools.Count - 2];
                otherSchools.Remove(game.TeamBottom);
            }
            else
            {
                // Earlier rounds use the same weak-leaning draw for the top slot, and a uniform
                // draw that excludes the three strongest for the bottom slot.
                int ranScope1 = System.Math.Abs(Random.Range(0, otherSchools.Count - 3) + Random.Range(0, otherSchools.Count - 3) - otherSchools.Count + 4);
                game.TeamTop = otherSchools[ranScope1];
                otherSchools.Remove(game.TeamTop);
                game.TeamBottom = otherSchools[Random.Range(0, otherSchools.Count - 3)];
                otherSchools.Remove(game.TeamBottom);
            }
            game.TeamUpper = game.TeamTop;
            game.TeamLower = game.TeamBottom;
            games.Add(game);
            TournamentTable.Add(i, games);
        }
    }

    /// <summary>
    /// トーナメントHashのキーを受け取ってGameを返す。
    /// </summary>
    /// <param name="id"></param>
    /// <param name="round"></param>
    /// <returns></returns>
    public static TournamentGame GetTournamentGame(int id, int round)
    {
        // Throws KeyNotFoundException when the round has no entry. Returns null when no game in
        // that round has the id.
        foreach (var game in TournamentTable[round])
        {
            if (game.Id == id)
            {
                return game;
            }
        }
        return null;
    }

    /// <summary>
    /// トーナメントの学校リストの取得
    /// </summary>
    /// <returns></returns>
    public static List<School> GetTournamentRivals()
    {
        List<School> schoolRivals = new List<School>();
        foreach (int round in TournamentTable.Keys)
        {
            foreach (TournamentGame game in TournamentTable[round])
            {
                // Each rival is listed once, in the order first met from round 1 onward.
                if (game.TeamTop.Id != GameData.GetMySchool().Id && !schoolRivals.Contains(game.TeamTop))
                {
                    schoolRivals.Add(game.TeamTop);
                }
                if (game.TeamBottom.Id != GameData.GetMySchool().Id && !schoolRivals.Contains(game.TeamBottom))
                {
                    schoolRivals.Add(game.TeamBottom);
                }
            }
        }
        return schoolRivals;
    }

    #endregion

    #region 試合処理

    /// <summary>
    /// 選手のコンディションと体力を試合用に設定する。
    /// </summary>
    /// <param name="players"></param>
    /// <param name="round"></param>
    public static void SetTmpConditions(List<Player> players, int round)
    {
        foreach (Player player in players)
        {
            // Condition is 15 + 5 per round plus 0 to 60, so round 3 gives 30 to 90. Energy is
            // refilled to Toughness.
            player.Condition = 15 + round * 5 + Random.Range(0,61);
            player.TmpCondition = player.Condition;
            player.NowEnergy = player.Toughness;
        }
    }

    public static void DoOtherGames()
    {
        // The round count is fixed before the loop. Games added to rounds that already exist are
        // still visited, but a brand-new round after the last one is handled only by the call
        // below.
        int tableCount = TournamentTable.Count;
        for (int round = 1; round <= tableCount; round++)
        {
            foreach (TournamentGame tournamentGame in TournamentTable[round])
            {
                if(tournamentGame.Winner == null)
                {
                    // Plays, or reuses the winner of, the first game in this round that does not
                    // involve the own school. It then plays any other such unplayed game and pairs
                    // its winner with that result in a new next-round game.
                    School winner = DoOtherGame(round);
                    if (winner != null)
                    {
                        DoOtherGame(round, winner, false);
                    }
                }
            }
        }

        if(TournamentTable.Count > tableCount)
        {
            // Plays the first rival-only game of a round created by the last round's winners. That
            // winner is not advanced further here.
            DoOtherGame(tableCount + 1);
        }

        UpdateSchools();
        IsTournamentEnd = true;
    }

    private static void UpdateSchools()
    {
        SchoolDao schoolDao = new SchoolDao();
        List<School> allSchools = schoolDao.LoadAllSchools();
        foreach(var school in allSchools)
        {
            bool isBreak = false;
            // Scans rounds 1 to Count-1. The first game that holds the school supplies its
            // Popular, so CheckChangePopular's changes on the bracket objects reach the saved
            // list.
            for(int i = TournamentTable.Count, round = 1; round < i; round++)
            {
                foreach(TournamentGame games in TournamentTable[round])
                {
                    if(games.TeamTop.Id == school.Id)
                    {
                        school.Popular = games.TeamTop.Popular;
                        isBreak = true;
                        break;
                    }
                    else if (games.TeamBottom.Id == school.Id)
                    {
                        school.Popular = games.TeamBottom.Popular;
                        isBreak = true;
                        break;
                    }
                }
                if (isBreak)
                {
                    break;
                }
            }
        }
        schoolDao.SaveTmpSchools(allSchools);
    }

    /// <summary>
    /// 試合をし、試合を実行した学校の胴体シードの試合のどちらかに入る。
    /// </summary>
    /// <param name="round">指定試合のラウンド。決勝試合は含めない。</param>
    public static School DoOtherGame(int round)
    {
        PlayerDao playerDao = new PlayerDao();
        foreach (TournamentGame tournamentGame in TournamentTable[round])
        {
            // Only games without the own school are simulated here, and the first one found
            // decides the return value.
            if(tournamentGame.TeamBottom.Id != GameData.GetMySchool().Id && tournamentGame.TeamTop.Id != GameData.GetMySchool().Id)
            {
                if (tournamentGame.Winner != null)
                {
                    // 済んだ試合はやり直さず、その勝者を返す
                    return tournamentGame.Winner;
                }
                if(tournamentGame.TeamUpper == null || tournamentGame.TeamLower == null)
                {
                    tournamentGame.TeamUpper = tournamentGame.TeamTop;
                    tournamentGame.TeamLower = tournamentGame.TeamBottom;
                }
                // The coin flip rebuilds home and away from TeamUpper and TeamLower, so the
                // bracket order itself never changes.
                if(Random.Range(0, 2) == 1)
                {
                    tournamentGame.TeamTop = tournamentGame.TeamLower;
                    tournamentGame.TeamBottom = tournamentGame.TeamUpper;
                }
                GameControler game = new GameControler();
                List<Player> topPlayers = playerDao.LoadPlayers(tournamentGame.TeamTop);
                List<Player> bottomPlayers = playerDao.LoadPlayers(tournamentGame.TeamBottom);
                SetTmpConditions(topPlayers, round);
                SetTmpConditions(bottomPlayers, round);
                //Schedule相当
                game.TopFielders = game.SetFielders(bottomPlayers, true);
                game.BottomFielders = game.SetFielders(topPlayers, true);
                game.TopOrders = game.SetOrders(game.BottomFielders, true);
                game.BottomOrders = game.SetOrders(game.TopFielders, true);

                game.StartOtherGame();
                tournamentGame.PointTop = game.PointTop;
                tournamentGame.PointBottom = game.PointBottom;
                // Popularity changes are made on the School objects held by the table, which
                // UpdateSchools later copies into the saved list.
                CheckChangePopular(tournamentGame.Winner, tournamentGame.Loser);
                // The final is found by comparing with GetMaxRound, using IsSheed from the first
                // game of round 1.
                if(round == GetMaxRound(tournamentGame.StateId, TournamentTable[1][0].IsSheed))//決勝試合
                {
                    ChangeFinalWinnerPopular(tournamentGame.Winner, tournamentGame.StateId);
                }
                return tournamentGame.Winner;
            }
        }
        return null;
    }

    public static void ChangeFinalWinnerPopular(School winner, int stateId)
    {
        //決勝に行けば人気度が改善する可能性もある。
        if(stateId == 0)
        {
            //全国優勝なら人気度は最低でも10
            if(winner.Popular < 10)
            {
                winner.Popular = 10;
            }
        }
        else
        {
            if(winner.Popular < 8)
            {
                winner.Popular = 8;
            }
            else
            {
                // Two draws of 0 to 5 minus 8, floored at 0. Only sums 9 and 10 add anything: 4+5
                // adds 1, 5+5 adds 2. The result is then capped at 10.
                int addPopular = System.Math.Max(0, Random.Range(0, 6) + Random.Range(0, 6) - 8);
                winner.Popular += addPopular;
                winner.Popular = System.Math.Min(10, winner.Popular);
            }
        }
    }

    /// <summary>
    /// 人気度差が1を超えた場合は人気度調整。
    /// </summary>
    /// <param name="winner"></param>
    /// <param name="loser"></param>
    public static void CheckChangePopular(School winner, School loser)
    {
        // Acts only when the winner trails the loser by at least 2. With winner 3 and loser 6, the
        // loser drops to 5, and the winner rises to 4 only if the own school's Popular is above 3.
        if (winner.Popular < loser.Popular - 1)
        {
            if (winner.Popular < GameData.GetMySchool().Popular)
            {
                winner.Popular++;
            }
            loser.Popular--;
        }
    }

    public static void DoOtherGame(int round, School lastGameWinner, bool toSchedule = true)
    {
        PlayerDao playerDao = new PlayerDao();
        foreach (TournamentGame tournamentGame in TournamentTable[round])
        {
            // Every unplayed rival-only game in the round is played. Each one creates its own
            // next-round game against lastGameWinner.
            if (tournamentGame.TeamBottom.Id != GameData.GetMySchool().Id && tournamentGame.TeamTop.Id != GameData.GetMySchool().Id && tournamentGame.Winner == null)
            {
                if (tournamentGame.TeamUpper == null || tournamentGame.TeamLower == null)
                {
                    tournamentGame.TeamUpper = tournamentGame.TeamTop;
                    tournamentGame.TeamLower = tournamentGame.TeamBottom;
                }
                if (Random.Range(0, 2) == 1)
                {
                    tournamentGame.TeamTop = tournamentGame.TeamLower;
                    tournamentGame.TeamBottom = tournamentGame.TeamUpper;
                }
                GameControler game = new GameControler();
                List<Player> topPlayers = playerDao.LoadPlayers(tournamentGame.TeamTop);
                List<Player> bottomPlayers = playerDao.LoadPlayers(tournamentGame.TeamBottom);
                SetTmpConditions(topPlayers, round);
                SetTmpConditions(bottomPlayers, round);
                //Schedule相当
                game.TopFielders = game.SetFielders(bottomPlayers, true);
                game.BottomFielders = game.SetFielders(topPlayers, true);
                game.TopOrders = game.SetOrders(game.BottomFielders, true);
                game.BottomOrders = game.SetOrders(game.TopFielders, true);

                game.StartOtherGame();
                //ここでTmpScheduleの記録。サヨナラゲーム等は考慮しない
                tournamentGame.PointTop = game.PointTop;
                tournamentGame.PointBottom = game.PointBottom;
                CheckChangePopular(tournamentGame.Winner, tournamentGame.Loser);
                TournamentGame parentGame = new TournamentGame();
                // The maximum Id across all rounds plus one, so Ids stay unique as games are
                // appended.
                parentGame.Id = GetNextGameId();
                parentGame.IsSheed = tournamentGame.IsSheed;
                parentGame.StateId = tournamentGame.StateId;
                //50%の確率でホームチームとアウェイチームを交換
                if (Random.Range(0, 2) == 0)
                {
                    parentGame.TeamTop = lastGameWinner;
                    parentGame.TeamBottom = tournamentGame.Winner;
                }
                else
                {
                    parentGame.TeamTop = tournamentGame.Winner;
                    parentGame.TeamBottom = lastGameWinner;
                }
                // With toSchedule, lastGameWinner takes the upper slot. On the DoOtherGames path
                // the new winner takes it.
                if (toSchedule)
                {
                    parentGame.TeamUpper = lastGameWinner;
                    parentGame.TeamLower = tournamentGame.Winner;
                }
                else
                {
                    parentGame.TeamUpper = tournamentGame.Winner;
                    parentGame.TeamLower = lastGameWinner;
                }
                parentGame.ParentGame = tournamentGame;
                // Appends to the next round if it exists, otherwise creates that round with this
                // game.
                if (TournamentTable.ContainsKey(round + 1))
                {
                    TournamentTable[round + 1].Add(parentGame);
                }
                else
                {
                    List<TournamentGame> parentGames = new List<TournamentGame>();
                    parentGames.Add(parentGame);
                    TournamentTable.Add(round + 1, parentGames);
                }
            }
        }
        if (toSchedule)
        {
            // After new games are added, the own school's games from this round onward are
            // scheduled.
            TournamentToSchedule(GameData.GameScheduleList, false, round);
        }
    }

    private static int GetNextGameId()
    {
        int maxId = 0;
        foreach (var games in TournamentTable.Values)
        {
            foreach (var g in games)
            {
                if (g.Id > maxId)
                {
                    maxId = g.Id;
                }
            }
        }
        return maxId + 1;
    }

    /// <summary>
    /// トーナメント該当校だけのもう一回Daoから受け取る版、直リンクだと必要なデータが取れないので暫定処置
    /// </summary>
    private static void CreateTournamentPlayers(int round)
    {
        SchoolDao schoolDao = new SchoolDao();
        ManagerDao managerDao = new ManagerDao();
        PlayerDao playerDao = new PlayerDao();
        List<School> allSchools = schoolDao.LoadAllSchools();
        List<Manager> allManagers = new List<Manager>();
        List<Player> allPlayers = new List<Player>();
        foreach(var school in allSchools)
        {
            allManagers.Add(managerDao.LoadManager(school));
            allPlayers.AddRange(playerDao.LoadPlayers(school));
        }
        List<TournamentGame> games = TournamentTable[round];
        List<School> roundSchools = new List<School>();
        foreach(var game in games)
        {
            if(game.TeamTop.Id != GameData.GetMySchool().Id)
            {
                roundSchools.Add(game.TeamTop);
            }
            if (game.TeamBottom.Id != GameData.GetMySchool().Id)
            {
                roundSchools.Add(game.TeamBottom);
            }
        }
        // Managers are matched to this round's rival schools through the School equality used by
        // List.Contains. Players for those managers are appended to every loaded player and saved.
        List<Manager> roundManager = allManagers.FindAll(item => roundSchools.Contains(item.SchoolBelong));
        allPlayers.AddRange(DataCreater.InitAllPlayerList(roundManager,DataCreater.CreateSpecialBallGacha()));
        playerDao.SaveTmpPlayers(allPlayers, true);
    }

    /// <summary>
    /// 試合の処理
    /// </summary>
    /// <param name="scheduleList"></param>
    /// <param name="isInitial"></param>
    /// <param name="startRound"></param>
    public static void TournamentToSchedule(List<GameSchedule> scheduleList, bool isInitial = true, int startRound = 1)
    {
        // Scans rounds startRound to 8. Each round adds at most one schedule: the first game with
        // both scores at or below 0 that includes the own school.
        for (int round = startRound; round < 9; round++)
        {
            if(TournamentTable.ContainsKey(round))
            {
                for (int index = 0; index < TournamentTable[round].Count; index++)
                {
                    TournamentGame game = TournamentTable[round][index];
                    if(game.PointTop <= 0 && game.PointBottom <= 0)
                    {
                        if (game.TeamTop == GameData.GetMySchool() || game.TeamBottom == GameData.GetMySchool())
                        {
                            GameSchedule gameSchedule = new GameSchedule();
                            // From month 10 on, a stateId 0 game uses the shorter initial offset
                            // in GetAddDay.
                            bool isLocalFinal = GameData.NowMonth >= 10 && game.StateId == 0;
                            int addDay = GetAddDay(round, isInitial, isLocalFinal);
                            // The turn is offset from the current turn by the days GetAddDay sums
                            // for this round.
                            gameSchedule.Turn = GameData.NowTurn + addDay;
                            gameSchedule.OtherTeamId = game.TeamTop != GameData.GetMySchool() ? game.TeamTop.Id : game.TeamBottom.Id;
                            gameSchedule.TournamentRound = round;
                            gameSchedule.TournamentGameId = game.Id;
                            scheduleList.Add(gameSchedule);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 次の試合の日数を算出
    /// </summary>
    /// <param name="round"></param>
    /// <param name="isInitial"></param>
    /// <param name="isLocalFinal"></param>
    /// <returns></returns>
    private static int GetAddDay(int round,bool isInitial, bool isLocalFinal)
    {
        // Example with isInitial and round 3, not a local final: start 5, round 1 adds 2+3, round
        // 2 adds 3, round 3 adds 2, giving 15. Without isInitial only round 3 counts: 2, minus 1
        // below gives 1.
        int addDay = isInitial ? 5 : 0;
        if(isLocalFinal && isInitial)
        {
            addDay = 2;
        }
        for (int i = isInitial ? 1 : round; i <= round; i++)
        {
            if(i == 1)
            {
                addDay += 2;
            }
            if(i < 3)
            {
                addDay += 3;//ベスト16まで
            }
            else if (i < 4)
            {
                addDay += 2;//ベスト16以降
            }
            else if (i < 6)
            {
                // Rounds 4 and 5 add 1 and round 7 adds 1. Round 6 and round 8 fall through to the
                // branch that adds 2.
                addDay += 1;
            }
            else if(i == 7)
            {
                addDay += 1;
            }
            else
            {
                addDay += 2;
            }
        }
        // When continuing from a played round, one day less is added.
        if (!isInitial) return addDay - 1;
        return addDay;
    }

    /// <summary>
    /// 県予選で一回戦から参加する学校のうち、シード校は２回戦からの意味で使用する
    /// ベスト16以上の場合x:シードx/4、ベスト32以下の場合x:8、2回戦シードなら(x/4+3)/4
    /// 
    /// </summary>
    /// <param name="round"></param>
    /// <param name="isSheed"></param>
    public static int GetBestX(int round, int stateId, bool isSheed)
    {
        int maxRound = GetMaxRound(stateId, isSheed);
        // Example: with maxRound 6, round 1 gives 2^6 = 64 and round 6 gives 2.
        return (int)System.Math.Pow(2, (maxRound - round + 1));
    }

    /// <summary>
    /// 県内の予選大会のトーナメント数
    /// </summary>
    /// <param name="isSheed"></param>
    /// <returns></returns>
    public static int GetMaxRound(int stateId, bool isSheed)
    {
        // stateId 0 or below uses the month-based rule: 6 if round 6 already exists or in months 7
        // and 8, 5 in months 2 and 3, otherwise 2.
        if(stateId <= 0)
        {
            if (TournamentTable.ContainsKey(6))
            {
                return 6;
            }
            if (GameData.NowMonth == 8 || GameData.NowMonth == 7)
            {
                return 6;
            }
            if (GameData.NowMonth == 2 || GameData.NowMonth == 3)
            {
                return 5;
            }
            return 2;
        }
        else
        {
            // Prefecture ids fall into fixed groups. In the first three groups a seeded school
            // plays one round fewer; the fallback group is 5 either way.
            int maxRound = 6;
            if (stateId == 35 || stateId == 26 || stateId == 39 || stateId == 41)
            {
                maxRound = isSheed ? 4 : 5;
            }
            else if (stateId == 4 || (stateId >= 7 && stateId <= 9) || stateId == 14 || stateId == 15 ||
                (stateId >= 18 && stateId <= 20) || stateId == 22 || stateId == 28 || stateId == 34 || stateId == 48)
            {
                maxRound = isSheed ? 5 : 6;
            }
            else if (stateId == 12 || stateId == 13 || stateId == 16 || stateId == 21 ||
                stateId == 29 || stateId == 30 || stateId == 42)
            {
                maxRound = isSheed ? 6 : 7;
            }
            else
            {
                maxRound = 5;
            }
            return maxRound;
        }
    }

    /// <summary>
    /// 比較
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    private static int Compare(object a, object b)
    {
        School team1 = a as School;
        School team2 = b as School;
        // Weights Popular by 3, Cooporate by 2, Money by 1, half of TmpBattery and a third of
        // TmpBat, plus the tiebreak value. Example: 5, 3, 2, 100, 90 and 4 give 15+6+2+50+30+4 =
        // 107.
        int teamB = team1.Popular * 3 + team1.Cooporate * 2 + team1.Money + team1.TmpBattery / 2 + team1.TmpBat / 3 + team1.RandomLotteryValue;
        int teamA = team2.Popular * 3 + team2.Cooporate * 2 + team2.Money + team2.TmpBattery / 2 + team2.TmpBat / 3 + team2.RandomLotteryValue;
        return teamB - teamA;
    }
    #endregion
}
