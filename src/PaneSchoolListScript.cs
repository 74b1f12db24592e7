/*
 * Shows a scrollable, draggable list of schools as RawSchool rows and runs the practice-game
 * request flow for one of them. One ShowSchoolList overload draws a given list in SelectRival mode
 * and rebuilds it at most once per game turn. The other fills GameData.RequestedSchools once,
 * randomly marking which schools offer their ground, and draws it in SelectList mode.
 * CheckGameEnable picks an accept or reject message; accepting opens a Yes/No question whose Yes
 * branch books a GameSchedule for the school held in SelectedSchool, so that property must be set
 * before the answer. All messages go through the sibling PaneEventMessage pane.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using BaseballGameCommon;
using BaseballGameCommon.PlayerModel;
using WindowSort;


public class PaneSchoolListScript : MonoBehaviour , IDragHandler, IBeginDragHandler
{

    /// <summary>
    /// Read by OnRequestYes and set only through SelectedSchool; CheckGameEnable does not set it,
    /// because its parameter of the same name hides this field.
    /// </summary>
    private School selectedSchool;
    /// <summary>
    /// Turn at which the SelectRival list was last built, so ShowSchoolList(List) can skip a
    /// rebuild within the same turn.
    /// </summary>
    private int lastDspTurn;
    [SerializeField] private AudioSource audioSe = null;
    [SerializeField] private Text subText = null;
    [SerializeField] private ScrollRect scroll = null;

    /// <summary>
    /// 選択中のセレクトボタンのSchool
    /// </summary>
    public School SelectedSchool
    {
        get => selectedSchool;
        set => selectedSchool = value;
    }

    public void SetSoundConfig()
    {
        // Muted when either the master switch or the sound switch is off, but the volume is
        // written either way. The volume is SoundVolume as a percent scaled by 1.28, so 50 gives
        // 0.5 × 1.28 = 0.64.
        if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
        {
            audioSe.mute = true;
        }
        else
        {
            audioSe.mute = false;
        }
        /*
         *  サウンドのボリューム指定
         *  ConfigData.Instance.SoundVolume / 100f * 1.28f;
         */
        audioSe.volume = (((float)ConfigData.Instance.SoundVolume) / 100f) * 1.28f;
    }

    /// <summary>
    /// 保有しているリストを一旦クリアにする
    /// </summary>
    public void ClearSchoolList()
    {
        Transform parentContent = transform.Find("ScrollView").Find("Viewport").Find("Content");
        // Destroy only takes effect at the end of the frame, so childCount and the child indices
        // stay fixed while this loop runs.
        for (int i = 0, j = parentContent.childCount; i < j; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 学校リストを表示する。既に表示中や表示データがある場合は何もしない。
    /// </summary>
    /// <param name="listSchools">表示したい学校リスト</param>
    public void ShowSchoolList(List<School> listSchools)
    {
        Transform parentContent = transform.Find("ScrollView").Find("Viewport").Find("Content");
        /*
         *  表示物が表示希望リストと同じ場合はスキップ。違う場合は削除する。
         */
        if (parentContent.childCount > 0)
        {
            // Only the turn is compared, not the list contents, so a second call in the same turn
            // keeps the rows already shown even for a different list.
            if (lastDspTurn == GameData.NowTurn)
            {
                return;
            }
            else
            {
                for (int i = 0, j = parentContent.childCount; i < j; i++)
                {
                    Destroy(parentContent.GetChild(i).gameObject);
                }
            }
        }
        // Reached when Content is empty or a new turn has begun.
        lastDspTurn = GameData.NowTurn;

        int schoolCount = 0;
        foreach (School school in listSchools)
        {
            // Each row is a fresh instance of the RawSchool prefab under Content, and the prefab
            // must hold a RawSchoolScript and a child named Text.
            GameObject school_ = Instantiate<GameObject>(Resources.Load("RawSchool") as GameObject, parentContent);
            var rawScript = school_.GetComponent<RawSchoolScript>();
            rawScript.School = school;
            // Rows built here use SelectRival mode; the other overload uses SelectList.
            rawScript.Mode = RawSchoolScript.TouchMode.SelectRival;

            Text nameText = school_.transform.Find("Text").GetComponent<Text>();
            nameText.text = school.Name;
            rawScript.ResizeText();
            schoolCount++;
        }
    }

    /// <summary>
    /// 表示情報の初期化処理（次からは上記を使ってくれ）
    /// </summary>
    /// <param name="stateId"></param>
    /// <param name="isRequestGame"></param>
    public void ShowSchoolList(int stateId, bool isRequestGame)
    {
        // Clears any selection left from the previous showing, then scrolls to the top, which is 1
        // for verticalNormalizedPosition.
        DeselectAll();
        scroll.verticalNormalizedPosition = 1;
        SchoolDao schoolDao = new SchoolDao();
        // RequestedSchools acts as a cache: once filled it is reused, and if its rows are already
        // on screen nothing is redrawn. If it is filled but no rows exist, the code skips
        // regeneration and redraws from the existing list.
        if (GameData.RequestedSchools.Count > 0)
        {
            Transform traTemp = transform.Find("ScrollView").Find("Viewport").Find("Content");
            if (traTemp.childCount > 0)
            {
                return;
            }
        }
        else
        {
            List<School> schools = schoolDao.LoadSchools(stateId);
            // Divisor for the skip chance below. Random.Range with an int max excludes the max, so
            // a school is kept only when it rolls 0, one chance in kakuritsu. With 20 schools
            // kakuritsu is 4, which keeps about one in four. With fewer than 5 schools it is 0,
            // Random.Range(0, 0) returns 0, and nothing is skipped.
            int kakuritsu = schools.Count / 5;

            {
                int rivalIndex = 0;
                foreach (School rival in schools)
                {
                    // When isRequestGame is true, the player's own school is never offered. This
                    // test comes first, so it applies even if that school is one of the last two.
                    if (isRequestGame && rival.Id == GameData.GetMySchool().Id)
                    {
                        rivalIndex++;
                        continue;
                    }
                    else if (rivalIndex == schools.Count - 2 || rivalIndex == schools.Count - 1)
                    {
                        // The last two loaded schools are always added, with IsProduceGround set
                        // and status 2. CheckGameEnable treats status 2 as an accepted request
                        // that bypasses the popularity check.
                        rival.IsProduceGround = true;
                        rival.ProduceGroundStatus = 2;
                        GameData.RequestedSchools.Add(rival);
                        rivalIndex++;
                    }

                    else if (isRequestGame && Random.Range(0, kakuritsu) > 0)
                    {
                        // Skipped school: only the index advances and it is not added.
                        rivalIndex++;
                    }
                    else
                    {
                        // Random.Range(0, 3) yields 0, 1 or 2, so two schools in three offer their
                        // ground, and every school with Popular below 7 does regardless. The rest
                        // get IsProduceGround false and status -1.
                        if (Random.Range(0, 3) <= 1 || rival.Popular < 7)
                        {
                            rival.IsProduceGround = true;
                            rival.ProduceGroundStatus = 1;
                        }
                        else
                        {
                            rival.IsProduceGround = false;
                            rival.ProduceGroundStatus = -1;
                        }
                        GameData.RequestedSchools.Add(rival);
                        rivalIndex++;
                    }
                }
            }
        }

        // リストを書く前にオリジナルのリストを削除する
        Transform parent = transform.Find("ScrollView").Find("Viewport").Find("Content");
        // Count is read once, since destroyed children stay attached until the frame ends.
        int count = parent.childCount;
        for (int i = 0; i < count; i++)
        {
            Destroy(parent.GetChild(i).gameObject);
        }

        int schoolCount = 0;
        // One row per requested school, in list order, each in SelectList mode.
        foreach (School rival in GameData.RequestedSchools)
        {
            GameObject school = Instantiate<GameObject>(Resources.Load("RawSchool") as GameObject, parent);
            var rawScript = school.GetComponent<RawSchoolScript>();
            rawScript.School = rival;
            rawScript.Mode = RawSchoolScript.TouchMode.SelectList;
            Text nameText = school.transform.Find("Text").GetComponent<Text>();
            nameText.text = rival.Name;
            rawScript.ResizeText();
            schoolCount++;
        }
    }

    /// <summary>
    /// 選相手学校を選択する画面時の選択しているチームプレートを選択状態から解除する処理
    /// 選択ボタン選択時に別の選択ボタンが選択されていた場合の解除処理
    /// </summary>
    private void DeselectAll()
    {
        // Only the first RawSchoolScript found under Content is used, and its own
        // DeselectAll(null) does the work; with no rows nothing happens.
        RawSchoolScript tempo = transform.Find("ScrollView").Find("Viewport").Find("Content").GetComponentInChildren<RawSchoolScript>();
        if (tempo != null)
        {
            tempo.DeselectAll(null);
        }
    }




    public void OnBtnClose()
    {
        // Hides the pane rather than destroying it, so its rows and lastDspTurn survive until the
        // next ShowSchoolList.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 試合可能かどうかをチェックする
    /// </summary>
    /// <param name="selectedSchool"></param>
    public void CheckGameEnable(School selectedSchool)
    {
        // 申し込みを受けてくれた場合
        if (selectedSchool.ProduceGroundStatus == 2)
        {
            // Status 2 is checked first, so such a school is accepted even when it is far more
            // popular than ours.
            ShowRequestableMessage(selectedSchool.Name + "さんは是非うちと練習試合したいそうです。");
            return;
        }

        // Rejects when the other school's Popular exceeds ours by more than 3: with ours at 5, a
        // school at 8 passes and one at 9 is rejected.
        if (selectedSchool.Popular > GameData.GetMySchool().Popular + 3)
        {
            ShowRejectMessage("「" + GameData.GetMySchool().Name + "さんとはレベル差がありすぎるでしょう」だそうです。\n残念ですが…");
            return;
        }

        // The other school hosts on its ground; this is checked before whether we have a ground.
        if (selectedSchool.IsProduceGround)
        {
            ShowRequestableMessage(selectedSchool.Name + "さんはグラウンドを提供してくれるそうです。");
            return;
        }

        // The game becomes impossible only when the rival doesn't offer its ground and our school
        // has none.
        if (!GameData.GetMySchool().hasGround())
        {
            ShowRejectMessage(selectedSchool.Name + "さんのグラウンドが空いておらず、我が校にはグラウンドがありません。\n残念ですが諦めるしかありませんね。");
            return;
        }

        // Fallback: the game is held on our ground.
        ShowRequestableMessage(selectedSchool.Name + "さんは我が校のグラウンドを使いたいそうです。");
        return;
    }
    #region Confirm

    /// <summary>
    /// Callback for the Yes/No question built in ShowRequestableMessage.
    /// </summary>
    private void RequestListener(bool isYes)
    {
        if (isYes)
        {
            OnRequestYes();
        }
        else
        {
            // On No, hides the message pane, closes the school info pane and clears the player
            // dialogs, but leaves this list open.
            transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().gameObject.SetActive(false);
            CloseSchoolInfo();
            CloseDialogs();
        }
    }
    private void CloseSchoolInfo()
    {
        PaneSchoolScript paneSchool = transform.parent.Find("PaneSchool").GetComponent<PaneSchoolScript>();
        paneSchool.gameObject.SetActive(false);
        // Turns back on the close button that ShowRequestableMessage disabled while the question
        // was pending.
        paneSchool.SetActiveCloseButton(true);
    }

    /// <summary>
    /// メッセージを表示する
    /// </summary>
    /// <param name="message"></param>
    private void ShowRejectMessage(string message)
    {
        // マッチできない場合
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetSupportManager(GameData.Support, true);
        // A single message from GameData.Support. The end event is an empty handler and the face
        // is set to Bad.
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add(message);
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        // 管理人の表情
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 0);
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(false);
    }

    /// <summary>
    /// メッセージを表示する
    /// </summary>
    /// <param name="message"></param>
    private void ShowRequestableMessage(string message)
    {
        // マッチできる場合
        transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetSupportManager(GameData.Support, true);
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add(message);

        // 経験者しか教えていないゲーム解説
        if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.GrowInGame])
        {
            // The growth advice is shown at most once: its flag is set as soon as AdviceOn allows
            // it, and three extra lines follow the accept message.
            ConfigData.AdviceFlags[ConfigData.AdviceKey.GrowInGame] = true;
            messengers.Add(GameData.Support);
            messages.Add("練習試合をやると生徒たちの能力が伸びますが、弱い相手に大勝しても、大敗しても余り伸びません。能力や調子や生徒のやる気は競ったゲームをするほど伸びるようになっています。");
            messengers.Add(GameData.Support);
            messages.Add("点差が僅差なら負けても僅差勝ちと同レベルの成長があります。");
            messengers.Add(GameData.Support);
            messages.Add("また、打者の能力は高いレベルの投手を打った場合に伸び、守備力は３点差以内の接戦で伸びるようになっています。 いい試合ができる相手を選びましょう。");
        }
        var script = transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        script.MessageIndex = 0;
        script.Messengers = messengers.ToArray();
        script.Messages = messages.ToArray();
        script.MessageBackEvent = null;
        script.MessageEndEvent = null;
        // MessageEndEvent is null here, because the flow continues through the Yes/No callbacks
        // instead.
        script.ShowMessageQuestion("試合申込", "練習試合を申し込みますか？", "YesNo", () => { RequestListener(true); }, () => { RequestListener(false); });
        script.SetRayBlock(false);
        // The school pane's close button stays disabled until an answer is given; CloseSchoolInfo
        // turns it back on.
        transform.parent.Find("PaneSchool").GetComponent<PaneSchoolScript>().SetActiveCloseButton(false);
    }

    /// <summary>
    /// 試合を申し込む際の確認処理（スケジュール変更）
    /// </summary>
    private void OnRequestYes()
    {
        // Uses the selectedSchool field set through SelectedSchool, not the school passed to
        // CheckGameEnable.
        GameSchedule schedule = new GameSchedule();
        schedule.OtherTeamId = selectedSchool.Id;
        // Booked six turns ahead, so NowTurn 10 gives Turn 16.
        schedule.Turn = GameData.NowTurn + 6;
        // IsVisitorGround copies whether the other school offers its ground.
        schedule.IsVisitorGround = selectedSchool.IsProduceGround;
        GameData.GameScheduleList.Add(schedule);
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add("今週末、" + selectedSchool.Name + "さんとの練習試合が決定しました。");

        var script = transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        script.MessageIndex = 0;
        script.Messengers = messengers.ToArray();
        script.Messages = messages.ToArray();
        script.MessageBackEvent = null;
        // Once the confirmation has been read, CloseAllDialogs closes the dialogs, the school info
        // pane and this list.
        script.MessageEndEvent = CloseAllDialogs;
        script.ShowMessage(true);
        ConfigData.PutAdviceFlag(ConfigData.AdviceKey.TrainingGame, true);
    }

    private void CloseAllDialogs()
    {
        CloseDialogs();
        CloseSchoolInfo();
        OnBtnClose();
    }

    private void CloseDialogs()
    {
        PanePlayerDialogs paneP = PanePlayerDialogs.Instance;
        paneP.ClearDialogView();
        paneP.SetCurrentSchool(null);
    }

    /// <summary>
    /// Empty handler for MessageEndEvent when nothing should follow a message.
    /// </summary>
    private void NoFunction()
    {

    }
    #endregion

    #region マウスドラッグイベント
    /// <summary>
    /// ドラッグ開始時の座標（左上端）
    /// </summary>
    Vector2 dragStartTransformPos = Vector2.zero;

    /// <summary>
    /// ドラッグ開始時に、transformの左上座標から見たマウスカーソル座標の差（つまり中心点からどれだけずれているか）
    /// </summary>
    Vector2 dragStartPointerPosCenterDiff = Vector2.zero;

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        //ドラッグ開始
        dragStartTransformPos = this.transform.position;
        // Offset from the pointer to the pane position, kept for the whole drag.
        dragStartPointerPosCenterDiff = (Vector2)this.transform.position - eventData.position;
    }

    /// <summary>
    /// The start-position terms cancel, so the pane sits at the pointer plus the grab offset. For
    /// example, a pane at (100,200) grabbed at (110,190) gets offset (-10,10); with the pointer at
    /// (150,250) the pane moves to (140,260). Assigning the Vector2 to position sets z to 0.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        //ドラッグ
        this.transform.position = dragStartTransformPos + eventData.position - dragStartTransformPos + dragStartPointerPosCenterDiff;
    }

    #endregion

    public void SetSubText(string str)
    {
        subText.text = str;
    }
}
