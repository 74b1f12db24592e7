/*
 * Runs the training screen for the player's school. It builds each place's training and leader
 * dropdowns, places one draggable row per player under the panel of the place that player trains
 * at on operateDay, and mirrors GameData.TrainingPlans and TrainingLeaders into those controls.
 * Advancing time saves the plans, runs a day or a week, then shows a result pane or moves to a
 * tournament or practice game. paneTrainPlaceRTfs is zero-based while place ids, TrainingDic
 * values and the inner keys of the plan tables run from 1, so index i always stands for place i +
 * 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Training;

public partial class TrainingSceneScript : MonoBehaviour
{
    /// <summary>
    /// Resets the whole screen from GameData. Order matters: leaders, player rows and dropdown
    /// options must exist before RefreshDay selects saved plans and leaders in them and re-arranges
    /// the rows. isRefresh is only passed through to RefreshDay and the drop fields' Arrange.
    /// </summary>
    public void StartCommon(bool isRefresh = false)
    {
        // Clears these two flags on every entry, so leaving and coming back ends any pending
        // special-training selection or tutorial wait.
        GameData.IsSelectSpecialTrainingMode = false;
        GameData.IsTutorialWaiting = false;
        viewDate.SetDate(GameData.NowYear, GameData.NowMonth, GameData.NowWeek);

        transform.Find("Panel").Find("DspSchoolName").GetComponent<Text>().text = GameData.GetMySchool().Name;

        RefreshLeaders();
        rawPlayers.Clear();
        foreach (Player player in GameData.GetMyPlayers())
        {
            Destroy(GetRawPlayer(player));
        }
        // One row is instantiated from the RawPlayer prefab per player, in GameData.GetMyPlayers()
        // order, and kept in rawPlayers for later lookups by player id.
        var preRawPlayer = (GameObject)Resources.Load("RawPlayer");
        for (int i = 0; i < GameData.GetMyPlayers().Count; i++)
        {
            GameObject go = CreatePlayerRaw(preRawPlayer, GameData.GetMyPlayers()[i]);
            rawPlayers.Add(go);
        }
        SetTrainingPlayers();

        // The tournament button at the top is shown only while a tournament exists.
        if (TournamentManager.IsExistTournament())
        {
            transform.Find("Top/Tournament").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Top/Tournament").gameObject.SetActive(false);
        }

        // Panel visibility depends on owned items, so it is settled before the place rect and
        // scrollers are initialised over those panels.
        ResetPlaces();
        trainingPlaceRect.Init();
        trainingPlaceScrollerLeft.Init();
        trainingPlaceScrollerRight.Init();


        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetSupportManager(GameData.Support, true);
        ResetSelectTraining();

        transform.Find("PaneSchoolList").GetComponent<PaneSchoolListScript>().ClearSchoolList();
        RefreshDay(isRefresh);
        RefreshRawPlayerIcon();

        // Music is switched only when the category is not already TrainingScene, so re-entering
        // the screen does not restart the track. Months 6, 7 and 8 get one track and every other
        // month the other, and nowBgmTitle records which one is playing.
        if (StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory != SoundManager.SceneCategory.TrainingScene)
        {
            StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory = SoundManager.SceneCategory.TrainingScene;
            if (GameData.NowMonth == 6 || GameData.NowMonth == 7 || GameData.NowMonth == 8) {
                StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_疾走", typeof(AudioClip)) as AudioClip;
                StartSceneScript.Instance.AudioBgm.Play();
                nowBgmTitle = "bgm_疾走";
            } else {
                StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_ブランチ・タイム", typeof(AudioClip)) as AudioClip;
                StartSceneScript.Instance.AudioBgm.Play();
                nowBgmTitle = "bgm_ブランチ・タイム";
            }
        }
    }

    /// <summary>
    /// Counts the place panels that are active themselves (activeSelf), ignoring whether their
    /// parents are active. The result ranges from 0 to MAX_PLACES.
    /// </summary>
    private int CountActiveTrainingPanel() {
        int panelCounter = 0;
        for (int i = 0; i < MAX_PLACES; i++) {
            if (paneTrainPlaceRTfs[i].gameObject.activeSelf) {
                panelCounter++;
            }
        }
        return panelCounter;
    }

    /// <summary>
    /// Rebuilds the option lists for place ids 1 through MAX_PLACES.
    /// </summary>
    private void ResetSelectTraining()
    {
        for (int placeId = 1; placeId <= MAX_PLACES; placeId++) {
            ResetSelectTraining(placeId);
        }
    }
    /// <summary>
    /// Fills one place's dropdown labels and the SelectTrainingScript strategy list side by side.
    /// Option i of the dropdown maps to TrainingList[i], so every list.Add needs a matching
    /// strategyList.Add in the same order. Option 0 is the "not used" entry and maps to null. The
    /// value is reset to 0 at the end, so callers must re-select a saved plan afterwards, as
    /// RefreshDay does.
    /// </summary>
    private void ResetSelectTraining(int placeId)
    {
        int placeIdx0 = placeId - 1;
        var go = paneTrainPlaceRTfs[placeIdx0].Find("SelectTraining");
        var dropdown = go.GetComponent<Dropdown>();
        dropdown.ClearOptions();
        var list = new List<string>();
        var strategyList = go.GetComponent<SelectTrainingScript>().TrainingList;
        strategyList.Clear();
        list.Add("（使用せず）"); // NoPlan
        strategyList.Add(null);
        // Places 1 and 2 share one menu. They differ only in the last entry: place 1 gets
        // InnerGameLarge and place 2 gets InnerGame.
        if (placeId == 1 || placeId == 2)
        {
            list.Add("ランニング");// Running
            list.Add("ダッシュ"); // Sprint
            list.Add("ベースランニング"); // BaseRunning
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.BaseRunning));
            // Some entries appear only while the school owns a given item (7 or 4). Each one
            // shifts the indexes of every option after it, so a selected index is not stable
            // across item purchases.
            if (GameData.GetMySchool().hasItem(7)) {
                list.Add("筋トレ強度2"); // Muscle2
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle2));
            }
            list.Add("トスバッティング"); // Pepper
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper));
            if (GameData.GetMySchool().hasItem(4))
            {
                list.Add("マシン打撃"); // MachineBatting2
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.MachineBatting2));
            }
            list.Add("フリー打撃"); // FreeBatting
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.FreeBatting));
            // FreeBatting3 is offered when either the manager's SkillBattery or the school
            // pitching value over the current players reaches 30. For example, SkillBattery 25
            // with school pitching 31 still adds it.
            if (GameData.GetManager().SkillBattery >= 30 || GameData.GetMySchool().GetSchoolPitching(GameData.GetMyPlayers()) >= 30) {
                list.Add("フリー打撃Lv3"); // FreeBatting3
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.FreeBatting3));
            }
            list.Add("バント"); // Bant
            list.Add("バント＆走塁");// BantRun
            list.Add("キャッチボール"); // CatchBall
            list.Add("内野ノック");
            list.Add("シートノック");
            list.Add("ケースノック");
            list.Add("投球練習");
            list.Add("変化球練習");
            list.Add("変化球練習Lv3");
            list.Add("牽制");
            list.Add("牽制ｖｓ盗塁");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Bant));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.BantRun));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.CatchBall));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.KnockInfield));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Knock));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.CaseKnock));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pitching));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall3));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PickOff1));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PickOff));
            // The two labels differ only by a suffix, and the choice between InnerGameLarge and
            // InnerGame is made by place id alone.
            if (placeId == 1) {
                list.Add("紅白戦（大）");
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.InnerGameLarge));
            } else {
                list.Add("紅白戦");
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.InnerGame));
            }
        } else if(placeId == 3)
        {
            list.Add("ダッシュ"); // Sprint
            list.Add("筋トレ（軽）"); // Muscle
            list.Add("筋トレ強度2");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle2));
            if (GameData.GetMySchool().hasItem(7)) {
                list.Add("筋トレ強度3"); // Muscle3
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle3));
            }
            list.Add("素振り"); // Swing
            list.Add("トスバッティング"); // Pepper
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Swing));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper));
            if (GameData.GetMySchool().hasItem(4))
            {
                list.Add("マシン打撃"); // MachineBatting2
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.MachineBatting2));
            }
            list.Add("バント"); // Bant
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Bant));
            list.Add("キャッチボール"); // CatchBall
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.CatchBall));
            list.Add("テニスボールノック"); //テニスボールノック
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.KnockTennis));
            list.Add("内野ノック");
            list.Add("シャドウピッチ");
            list.Add("投球練習");
            list.Add("変化球練習");
            list.Add("変化球練習Lv3");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.KnockInfield));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.ShadowPitching));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pitching));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall3));
        } else if(placeId == 4) {
            list.Add("ランニング");// Running
            list.Add("ダッシュ"); // Sprint
            list.Add("ベースランニング");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.BaseRunning));
            list.Add("筋トレ（軽）"); // Muscle
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle));
            if (GameData.GetMySchool().hasItem(7)) {
                list.Add("筋トレ強度2"); // Muscle2
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle2));
            }
            list.Add("素振り"); // Swing
            list.Add("トスバッティング"); // Pepper
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Swing));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pepper));
            if (GameData.GetMySchool().hasItem(4))
            {
                list.Add("マシン打撃"); // MachineBatting2
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.MachineBatting2));
            }
            list.Add("フリー打撃"); // FreeBatting
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.FreeBatting));
            if (GameData.GetManager().SkillBattery >= 30 || GameData.GetMySchool().GetSchoolPitching(GameData.GetMyPlayers()) >= 30) {
                list.Add("フリー打撃Lv3"); // FreeBatting3
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.FreeBatting3));
            }
            list.Add("バント"); // Bant
            list.Add("バント＆走塁");// BantRun
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Bant));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.BantRun));
            list.Add("キャッチボール"); // CatchBall
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.CatchBall));
            list.Add("内野ノック");
            list.Add("シートノック");
            list.Add("投球練習");
            list.Add("変化球練習");
            list.Add("変化球練習Lv3");
            list.Add("牽制");
            list.Add("牽制ｖｓ盗塁");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.KnockInfield));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Knock));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Pitching));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PitchingBreakingBall3));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PickOff1));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.PickOff));
        } else if (placeId == 5) {
            list.Add("筋トレ（軽）"); // Muscle
            list.Add("筋トレ強度2");
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle2));
            if (GameData.GetMySchool().hasItem(7)) {
                list.Add("筋トレ強度3"); // Muscle3
                strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle3));
            }
            list.Add("テニスボールノック"); //テニスボールノック
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.KnockTennis));
            list.Add("シャドウピッチ"); // Shadow
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.ShadowPitching));
        } else if (placeId == 6) {
            list.Add("ランニング");   // Running
            list.Add("ダッシュ");    // Sprint
            list.Add("筋トレ（軽）"); // Muscle1
            list.Add("素振り"); // Swing
            list.Add("シャドウピッチ"); // Shadow
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Running));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Sprint));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Muscle));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.Swing));
            strategyList.Add(GameDictionalies.GetTrainingStrategy(TrainingStrategy.TrainingPlan.ShadowPitching));
        } else {
            list.Add("練習内容（未）");
            list.Add("（先に場所を選んでください）");
        }
        dropdown.AddOptions(list);
        dropdown.value = 0;
    }

    /// <summary>
    /// Re-homes players and clears saved plans when a newly gained item leaves a place without a
    /// panel; ResetPlaces decides which panels are active. The first case covers item 3 arriving
    /// while item 7 is owned, which hides place 5. The second covers the second of items 1 and 2
    /// arriving, which hides place 4.
    /// </summary>
    private void DecreasePlaces(Item newItem)
    {
        //アイテムが追加されたときにプランを初期値にリセット（時間がないのでアイテムで減るパターンのみ実装）
        if (newItem.Id == 3 && GameData.GetMySchool().hasItem(7)) // 倉庫のアイテムを購入したら、ジムの練習場を初期化
        {

            // Every day entry that points at place 5 is moved to place 3. Keys are copied into a
            // new list first, because assigning through the dictionary while enumerating its live
            // Keys would invalidate the enumerator.
            foreach (Player player in GameData.GetMyPlayers())
            {
                foreach (int trainingDay in new List<int>(player.TrainingDic.Keys)) {
                    if (player.TrainingDic[trainingDay] == 5) {
                        player.TrainingDic[trainingDay] = 3;
                    }
                }
            }
            // GetRawPlayer is called only for its side effect of re-parenting each row to the
            // place its TrainingDic now gives for operateDay.
            for (int i = 0; i < GameData.GetMyPlayers().Count; i++) {
                GetRawPlayer(GameData.GetMyPlayers()[i]);
            }
            // Index 4 is place 5. Its leader and training controls are cleared, then the place-5
            // slot is nulled for every day. The loop takes its days from TrainingLeaders and
            // indexes TrainingPlans with the same keys, so both tables must hold the same days.
            this.paneTrainPlaceRTfs[4].Find("SelectLeader").GetComponent<Dropdown>().value = 0;
            this.paneTrainPlaceRTfs[4].Find("SelectTraining").GetComponent<SelectTrainingScript>().SetSelectedTraining(null);
            foreach (int day in GameData.TrainingLeaders.Keys) {
                GameData.TrainingPlans[day][5] = null;
                GameData.TrainingLeaders[day][5] = null;
            }
            // The temporary arrays are cleared too. This stops SetTrainingDatasFromTmp from
            // writing the old place-5 choice back on the next save.
            tmpTrainingLeaders[5] = null;
            tmpTrainingPlans[5] = null;
        }
        // && binds tighter than ||, so this reads (new 1 and owns 2) or (new 2 and owns 1). The
        // new item's id is reused as the target place id: item 1 sends place-4 players to place 1,
        // and item 2 sends them to place 2.
        if(newItem.Id == 1 && GameData.GetMySchool().hasItem(2) ||
           newItem.Id == 2 && GameData.GetMySchool().hasItem(1))
        {
            foreach (Player player in GameData.GetMyPlayers())
            {
                // Only day key 1 is checked here, unlike the place-5 case, which walks every day.
                if (player.TrainingDic.ContainsKey(1))
                {
                    if (player.TrainingDic[1] == 4) {
                        player.TrainingDic[1] = newItem.Id;
                    }
                }
            }
            for (int i = 0; i < GameData.GetMyPlayers().Count; i++)
            {
                GetRawPlayer(GameData.GetMyPlayers()[i]);
            }
            // Index 3 is place 4. Its controls, saved plans, leaders and temporary slots are
            // cleared the same way as place 5 above.
            this.paneTrainPlaceRTfs[3].Find("SelectLeader").GetComponent<Dropdown>().value = 0;
            this.paneTrainPlaceRTfs[3].Find("SelectTraining").GetComponent<SelectTrainingScript>().SetSelectedTraining(null);
            foreach (int day in GameData.TrainingLeaders.Keys)
            {
                GameData.TrainingPlans[day][4] = null;
                GameData.TrainingLeaders[day][4] = null;
            }
            tmpTrainingPlans[4] = null;
            tmpTrainingLeaders[4] = null;
        }
    }

    /// <summary>
    /// Starts from only place 4 visible, then turns places on per owned item. Place 5 appears for
    /// item 7 only while item 3 is absent, and place 4 is hidden once both items 1 and 2 are owned.
    /// Example: items {1, 7} show places 1, 4 and 5. Index 5 (place 6) is not touched here.
    /// </summary>
    private void ResetPlaces() {
        paneTrainPlaceRTfs[0].gameObject.SetActive(false);
        paneTrainPlaceRTfs[1].gameObject.SetActive(false);
        paneTrainPlaceRTfs[2].gameObject.SetActive(false);
        paneTrainPlaceRTfs[3].gameObject.SetActive(true);
        paneTrainPlaceRTfs[4].gameObject.SetActive(false);
        //施設所持に応じて練習場を増やす
        foreach (Item item in GameData.GetMySchool().ItemList) {
            if (item.Id == 1) {
                //箱
                paneTrainPlaceRTfs[0].gameObject.SetActive(true);
            }
            else if (item.Id == 2) {
                //籠
                paneTrainPlaceRTfs[1].gameObject.SetActive(true);
            }
            else if (item.Id == 3) {
                //倉庫
                paneTrainPlaceRTfs[2].gameObject.SetActive(true);
            }
            else if (item.Id == 7 && !GameData.GetMySchool().hasItem(3)) {
                //ジム
                paneTrainPlaceRTfs[4].gameObject.SetActive(true);
            }
        }
        if (GameData.GetMySchool().hasItem(1) && GameData.GetMySchool().hasItem(2)) {
            paneTrainPlaceRTfs[3].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Re-parents every row for the newly chosen operateDay, then refreshes the selections and
    /// layout with isRefresh set.
    /// </summary>
    public void StartDayChange()
    {
        for (int i = 0; i < GameData.GetMyPlayers().Count; i++)
        {
            GetRawPlayer(GameData.GetMyPlayers()[i]);
        }
        RefreshDay(true);
    }

    /// <summary>
    /// Each leader dropdown lists the manager first, then every player with CaptainInt 1, then
    /// every player with CaptainInt 2. Two separate passes keep all the 1s ahead of the 2s whatever
    /// the player order. Value 0 therefore selects the manager.
    /// </summary>
    public void RefreshLeaders() {
        Manager manager = GameData.GetManager();
        for (int placeId = 0; placeId < MAX_PLACES; placeId++) {
            Transform selectLeaderTransform = paneTrainPlaceRTfs[placeId].Find("SelectLeader");
            selectLeaderTransform.GetComponent<SelectLeaderScript>().RemoveLeaders();
            selectLeaderTransform.GetComponent<SelectLeaderScript>().AddLeader(manager);
            selectLeaderTransform.GetComponent<Dropdown>().value = 0;
        }
        foreach (Player player in GameData.GetMyPlayers())
        {
            if (player.CaptainInt == 1) {
                for (int placeId = 0; placeId < MAX_PLACES; placeId++) {
                    paneTrainPlaceRTfs[placeId].Find("SelectLeader").GetComponent<SelectLeaderScript>().AddLeader(player);
                }
            }
        }
        foreach (Player player in GameData.GetMyPlayers())
        {
            if (player.CaptainInt == 2) {
                for (int placeId = 0; placeId < MAX_PLACES; placeId++) {
                    paneTrainPlaceRTfs[placeId].Find("SelectLeader").GetComponent<SelectLeaderScript>().AddLeader(player);
                }
            }
        }
    }

    /// <summary>
    /// For each place it selects the saved plan and leader for operateDay. Each row whose player
    /// trains there is marked with that leader, and a row with no entry for the day is marked with
    /// null. Arrange runs only after every place is set, then the info, manager and school panes
    /// are hidden and the event text is updated.
    /// </summary>
    private void RefreshDay(bool isRefresh)
    {
        for (int placeIdx0 = 0; placeIdx0 < MAX_PLACES; placeIdx0++) {
            var placeId = placeIdx0 + 1;
            var selectTraining = paneTrainPlaceRTfs[placeIdx0].Find("SelectTraining").GetComponent<SelectTrainingScript>();
            var selectedStrategy = GameData.TrainingPlans[operateDay][placeId];
            selectTraining.SetSelectedTraining(selectedStrategy);
            var selectedLeader = GameData.TrainingLeaders[operateDay][placeId];
            paneTrainPlaceRTfs[placeIdx0].Find("SelectLeader").GetComponent<SelectLeaderScript>().SetSelectedLeader(selectedLeader);
            foreach (var rawPlayer in rawPlayers)
            {
                if (!rawPlayer.GetComponent<DraggableRawPlayerTr>().Player.TrainingDic.ContainsKey(operateDay))
                {
                    rawPlayer.GetComponent<DraggableRawPlayerTr>().SetLeadersMatch(null);
                    continue;
                }
                if (rawPlayer.GetComponent<DraggableRawPlayerTr>().Player.TrainingDic[operateDay] == placeId) {
                    rawPlayer.GetComponent<DraggableRawPlayerTr>().SetLeadersMatch(selectedLeader);
                }
            }
        }

        for (int placeIdx0 = 0; placeIdx0 < MAX_PLACES; placeIdx0++) {
            paneTrainPlaceRTfs[placeIdx0].Find("ScrollTrain").GetComponent<DropFieldScript>().Arrange(isRefresh);
        }
        DspScheduleMessage();
        CheckPreviousDay();
        transform.Find("PaneTrainingInfo").gameObject.SetActive(false);
        transform.Find("PaneManager").gameObject.SetActive(false);
        transform.Find("PaneSchool").gameObject.SetActive(false);
    
        string eventMessage = GameData.GetNowTargetTournamentStr();
        nowEventText.SetText(eventMessage);
    
    }

    /// <summary>
    /// Re-selects only the saved training plans for operateDay. Leaders and player rows are left as
    /// they are.
    /// </summary>
    private void RefreshTrainingSelect() {
        for (int placeIdx0 = 0; placeIdx0 < MAX_PLACES; placeIdx0++) {
            var placeId = placeIdx0 + 1;
            var selectTraining = paneTrainPlaceRTfs[placeIdx0].Find("SelectTraining").GetComponent<SelectTrainingScript>();
            var selectedStrategy = GameData.TrainingPlans[operateDay][placeId];
            selectTraining.SetSelectedTraining(selectedStrategy);
        }
    }

    /// <summary>
    /// Parents a row under its place's scroll content for operateDay. A player with no entry for
    /// the day, or with a value outside 1..MAX_PLACES, goes to the last place. For example, a value
    /// of 3 puts the row under index 2, and 0 puts it under index MAX_PLACES - 1.
    /// </summary>
    private void PutPlayerRawToField(GameObject rawPlayer, Player player) {
        if (!player.TrainingDic.ContainsKey(operateDay)) {
            rawPlayer.transform.SetParent(paneTrainPlaceRTfs[MAX_PLACES - 1].Find("ScrollTrain").Find("Viewport").Find("Content"));
            return;
        }
        int placeIdx0 = MAX_PLACES - 1;
        if (player.TrainingDic[operateDay] > 0 && player.TrainingDic[operateDay] <= MAX_PLACES) {
            placeIdx0 = player.TrainingDic[operateDay] - 1;
        }
        rawPlayer.transform.SetParent(paneTrainPlaceRTfs[placeIdx0].Find("ScrollTrain").Find("Viewport").Find("Content"));
    }
    /// <summary>
    /// Finds a row by player id in rawPlayers, re-parents it as a side effect, and returns it. It
    /// returns null when no row matches.
    /// </summary>
    private GameObject GetRawPlayer(Player player)
    {
        foreach (GameObject go in rawPlayers)
        {
            if (go.GetComponent<DraggableRawPlayerTr>().Player.Id == player.Id)
            {
                PutPlayerRawToField(go, player);
                return go;
            }
        }

        return null;
    }
    /// <summary>
    /// The prefab is instantiated under this screen and then moved to its place content at once.
    /// The Player is assigned before UpdateRawPlayer, which reads all its display values from it.
    /// </summary>
    private GameObject CreatePlayerRaw(GameObject prePlayer, Player player)
    {
        var go = Instantiate(prePlayer, this.transform);

        PutPlayerRawToField(go, player);

        var rawPlayer = go.GetComponent<DraggableRawPlayerTr>();
        rawPlayer.Player = player;
        UpdateRawPlayer(rawPlayer);
        return go;
    }

    /// <summary>
    /// Refreshes a row's name, its injury and sabotage colouring, its position colour, and its
    /// energy against toughness with rust. The displayed motivation is reset.
    /// </summary>
    private void UpdateRawPlayer(DraggableRawPlayerTr rawPlayer)
    {
        Player player = rawPlayer.Player;

        rawPlayer.SetDisplayName(player.NameFullNamePlate);
        rawPlayer.SetColorDisplayName(player.IsInjury, player.IsSabotage);
        rawPlayer.SetPositionColor(player.TrainingPosition);
        rawPlayer.SetVitality(player.NowEnergy, player.ToughnessWithRusty);
        rawPlayer.ResetMotivation();
    }
    /// <summary>
    /// Uses a scene-wide search for active DraggableRawPlayerTr components rather than the
    /// rawPlayers field. The local name hides that field.
    /// </summary>
    private void UpdateAllRawPlayers()
    {
        var rawPlayers = FindObjectsOfType<DraggableRawPlayerTr>();
        for (int i = 0; i < rawPlayers.Length; i++)
        {
            UpdateRawPlayer(rawPlayers[i]);
        }
    }

    private void NoFunction()
    {
    }
    /// <summary>
    /// Stores the dropdown's index under TimeAddRange in ConfigData.ScreenStatus, adding the key
    /// the first time and overwriting it afterwards.
    /// </summary>
    public void OnDropNextRangeChanged() {
        int value = transform.Find("Panel").Find("DropNextRange").GetComponent<Dropdown>().value;
        if (ConfigData.ScreenStatus.ContainsKey(ConfigData.ScreenUIKey.TimeAddRange)) {
            ConfigData.ScreenStatus[ConfigData.ScreenUIKey.TimeAddRange] = value;
        } else {
            ConfigData.ScreenStatus.Add(ConfigData.ScreenUIKey.TimeAddRange, value);
        }
    }
    /// <summary>
    /// Copies the temporary selections into the saved plans and then stores the training data. The
    /// same two steps run at the start of BtnNextClick.
    /// </summary>
    public void OnBtnSaveClick() {
        SetTrainingDatasFromTmp();
        SetTrainingData();
    }
    /// <summary>
    /// range 0 advances one day and 1 advances one week. Any other value advances nothing, but the
    /// result and close handling still run.
    /// </summary>
    public void BtnNextClick(int range)
    {
        TrainingResultLog log = new TrainingResultLog();
        // The player list is snapshotted before training runs, so the result pane can compare it
        // with the players afterwards.
        List<Player> tempPlayerList = GameUtil.CreateTmpPlayerList();
        // 保存
        SetTrainingDatasFromTmp();
        SetTrainingData();
        transform.Find("PaneSchoolList").gameObject.SetActive(false);


        // Plans are already saved at this point, so a failed check keeps the edits and only hides
        // the focus pane without advancing.
        if (!CheckTraining())
        {
            transform.Find("PaneFocus").gameObject.SetActive(false);
            return;
        }

        switch (range)
        {
            case 0:
                AddDay(log);
                break;
            case 1:
                AddWeek(log);
                break;
        }
        UpdateAllRawPlayers();

        var result = transform.Find("PaneResult").GetComponent<TrainingResult.PaneTrainResultScript>();
        // Runs when the result pane closes, or at once when no result is shown. It clears itself
        // at the end so it fires only once. When IsGameDay(-1) is false it stays on this screen
        // and handles messages and the new-ball check; otherwise it loads the tournament scene or
        // offers a practice game.
        result.CloseEventListener = () => {
            viewDate.SetDate(GameData.NowYear, GameData.NowMonth, GameData.NowWeek);
            if (!GameData.IsGameDay(-1))
            {
                if (eventMessageListener != null)
                {
                    eventMessageListener();
                }
                UpdateAllRawPlayers();
                // アイテム
                if (log.IsGetNewBall && eventMessageListener == null)
                {
                    CheckUselessBall();
                }
            }
            else
            {
                var nowSchedule = GameData.GetNowGameSchedule(GameData.NowTurn);
                if (nowSchedule.IsTournament)
                {
                    GameData.IsStartingTournamentGame = true;
                    SceneManager.LoadScene("TournamentScene");
                }
                else
                {
                    GetComponent<Main>().ModalPanel.MessageBox(null, "練習試合", "練習試合を開始します。", null, null, null, GoGame, false, "Ok", true, false);
                }
            }
            // Tutorial phase 4 moves on by two, to 6, once its wait flag is set.
            if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 4)
            {
                GameData.TutorialPhase += 2;
                GameData.IsTutorialWaiting = false;
            }
            result.CloseEventListener = null;
        };
        // The result pane is shown only when the school's SpecialTrainingId is below 1. Otherwise
        // the close handler is invoked directly and the result pane stays hidden.
        if (GameData.GetMySchool().SpecialTrainingId < 1) {
            result.CheckAndAddLogs(tempPlayerList, log);
            result.SetResult(log, false);
            result.gameObject.SetActive(true);
        } else {
            if (result.CloseEventListener != null) result.CloseEventListener();
        }
    }

    public void GoGame()
    {
        SceneManager.LoadScene("GameScene");
    }

    /// <summary>
    /// Returns up to two items to grant, or null. It needs Cooporate plus Money of at least 10 plus
    /// the number of items owned; for example, 3 owned items need a sum of at least 13. One id is
    /// drawn at random from the ids not yet owned.
    /// </summary>
    private Item[] CheckNewItem()
    {
        //資金100までで10+所持アイテム数
        if (GameData.GetMySchool().Cooporate + GameData.GetMySchool().Money < 10 + GameData.GetMySchool().ItemList.Count)
        {
            return null;
        }
        //所持アイテム一覧
        int[] AllItemId = { 1, 2, 3, 4, 5, 6, 7, 8 };
        int[] NonFacillityAllItemId = { 4, 5, 6, 7, 8 };

        List<int> LeftItem = new List<int>(AllItemId);
        List<int> LeftFaciliItem = new List<int>(NonFacillityAllItemId);
        foreach (Item item in GameData.GetMySchool().ItemList)
        {
            LeftItem.Remove(item.Id);
            LeftFaciliItem.Remove(item.Id);
        }
        if (LeftItem.Count > 0)
        {
            int new1 = UnityEngine.Random.Range(0, LeftItem.Count);
            // Ids 1, 2, 3 and 7 are returned alone. For a PUBLIC school, ids other than 7 are
            // dropped half the time, since Random.Range(0, 2) yields 0 or 1.
            if (LeftItem[new1] == 1 || LeftItem[new1] == 2 || LeftItem[new1] == 3 || LeftItem[new1] == 7)
            {
                // 施設は残った中から1つ。ジムは学校種別に限らず入手可能
                if (LeftItem[new1] != 7 && GameData.GetMySchool().SchoolTypeEnum == School.SchoolType.PUBLIC && UnityEngine.Random.Range(0, 2) == 0)
                {
                    return null;
                }
                else
                {
                    return new Item[] { Item.CreateItem(LeftItem[new1]) };
                }
            }
            else
            {
                // 施設以外 + 施設1つ
                LeftFaciliItem.Remove(LeftItem[new1]);
                if (LeftFaciliItem.Count > 0)
                {
                    return new Item[] { Item.CreateItem(LeftItem[new1]), Item.CreateItem(LeftFaciliItem[0]) };
                }
                else
                {
                    return new Item[] { Item.CreateItem(LeftItem[new1]) };
                }
            }
        }
        else
        {
            return null;
        }
    }
}
