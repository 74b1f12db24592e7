/*
 * Runs the lineup screen, where the team's players are split among nine batting-order rows, nine
 * fielding positions, a bench list and an out-of-bench list. Start sets up sound, then StartCommon
 * creates a draggable plate for every player. Starters get a second copy in their order row, and
 * InitRessOrder then gives empty rows the leftover order numbers and positions and restacks the
 * rows vertically. Drag handling calls back into the add, sync and lookup methods so that order
 * rows and position fields keep mirroring each other. ConfirmArrange writes the plate layout back
 * onto each Player and must run before leaving for training. Update polls GameData.TutorialPhase
 * to show a chain of tutorial messages, and each message sets IsTutorialWaiting so it opens only
 * once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.Events;
using System;
using DG.Tweening;
using FieldCategory = DragObjectScript.FieldCategory;

namespace Arrange
{
    /// <summary>
    /// Scene controller for the lineup screen. Other scripts reach it through the static Instance,
    /// which is null until this component's Start has run.
    /// </summary>
    public class ArrangeSceneScript : MonoBehaviour
    {

        /// <summary>
        /// Assigned only in Start. A second instance of this component would overwrite it.
        /// </summary>
        private static ArrangeSceneScript instance;

        public static ArrangeSceneScript Instance
        {
            get
            {
                return instance;
            }
        }


        /// <summary>
        /// Holds plates of players whose NowPosition is 0. ConfirmArrange turns anything found here
        /// into a bench player.
        /// </summary>
        [SerializeField]
        private Transform benchContent;
        /// <summary>
        /// Holds plates of players with a negative NowPosition. ConfirmArrange stores -1 for
        /// everything found here.
        /// </summary>
        [SerializeField]
        private Transform outerBenchContent;
        /// <summary>
        /// Must contain children named PositionField1 to PositionField9. CreatePlayerRaw and
        /// ClearScreen look them up by those names.
        /// </summary>
        [SerializeField]
        private Transform paneFieldContent;
        /// <summary>
        /// Contains the order rows. Their names are looked up as "OrderField" plus a number and are
        /// rewritten by InitRessOrder after every resync.
        /// </summary>
        [SerializeField]
        private Transform paneOrderContent;
        [SerializeField]
        private GameObject rawPlayerArrangePrefab;
        [SerializeField]
        private CanvasGroup canvasGroup;
        /// <summary>
        /// Cached in StartCommon. Every method that walks order rows or position fields depends on
        /// StartCommon having run first.
        /// </summary>
        private OrderField[] orderFields;
        private DropFieldPositionScript[] fieldPositions;
        [SerializeField]
        private Text schoolNameText;
        [SerializeField]
        private Transform paneOrderBench;
        [SerializeField]
        private Text TextBenchBtn;

        /// <summary>
        /// Anchored position of the first batting row. Row i is placed at this point minus
        /// ORDER_FIELD_SPAN * i on the y axis. For example, the third row (i = 2) sits at y = 279 -
        /// 160.3968 = 118.6032.
        /// </summary>
        private Vector2 ORDER_FIELD_TOP_POSITION = new Vector2(0f, 279f);
        private readonly float ORDER_FIELD_SPAN = 80.1984f;
        /// <summary>
        /// While true, OnPointerDown leaves the player dialog open, so a tutorial that points at
        /// the dialog is not interrupted by a click.
        /// </summary>
        private bool isShowTutorialMes;

        [SerializeField]
        private GameObject focusOrder;
        [SerializeField]
        private GameObject focusSence;
        [SerializeField]
        private GameObject focusConvert;
        [SerializeField]
        private GameObject focusDialogChange;

        [SerializeField]
        private AudioSource audioSe;

        /// <summary>
        /// Toggled by OnBtnBenchConfig. It decides whether the bench pane slides in or out.
        /// </summary>
        private bool IsBenchConfigMode;

        /// <summary>
        /// The singleton is set first, because the plates built by StartCommon may call back into
        /// Instance.
        /// </summary>
        private void Start()
        {
            instance = this;
            GameData.PreScene = "ArrangeScene";
            // The BGM clip is swapped and restarted only when another scene category is playing,
            // so re-entering while the lineup track plays does not restart it.
            if (StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory != SoundManager.SceneCategory.ArrangeScene)
            {
                StartSceneScript.Instance.AudioBgm.gameObject.GetComponent<SoundManager>().BgmSceneCategory = SoundManager.SceneCategory.ArrangeScene;
                StartSceneScript.Instance.AudioBgm.clip = Resources.Load("Sounds/bgm_One_Afternoon", typeof(AudioClip)) as AudioClip;
                StartSceneScript.Instance.AudioBgm.Play();
            }
            // Sound effects are muted when either the master switch or the sound switch is off.
            if (!ConfigData.Instance.MasterOn || !ConfigData.Instance.SoundOn)
            {
                audioSe.mute = true;
            }
            else
            {
                audioSe.mute = false;
            }
            // Maps the 0 to 100 setting onto 0 to 1.28. For example, 50 gives 0.64, and settings
            // of 79 or more compute a value above 1.
            audioSe.volume = ((float)ConfigData.Instance.SoundVolume / 100f) * 1.28f;
            this.StartCommon(false);
            // A tutorial that waited at phase 6 is completed on arrival here. The phase moves to 7
            // and waiting is cleared, so the next Update opens ShowTutorialMessage7.
            if (GameData.IsTutorialWaiting && GameData.TutorialPhase == 6)
            {
                GameData.TutorialPhase++;
                GameData.IsTutorialWaiting = false;
            }
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetSupportManager(GameData.Support,true);
        }

        /// <summary>
        /// NowPositionが1になっている選手
        /// 今の時点ではスタメン投手
        /// そんな選手が居ないことはないと信じたい
        /// </summary>
        /// <returns></returns>
        private Player GetAce()
        {
            // The first player in list order wins, whether it matches on current position or
            // training position. If none matches, the first player is returned instead.
            var ace = GameData.GetMyPlayers().Find(p => p.NowPosition == 1 || p.TrainingPosition == 1);
            // On an empty player list, the fallback index throws.
            return ace ?? GameData.GetMyPlayers()[0];
        }

        private void Update()
        {
            // Runs every frame. Only the IsTutorialWaiting flag stops a tutorial message from
            // being rebuilt on every frame.
            this.CheckTutorial();
        }

        private void CheckTutorial()
        {

            // Every message method sets waiting to true, except ShowTutorialMessage9Position and
            // ShowTutorialMessage11, which clear it and jump to phase 99. This class changes the
            // phase itself only from 6 to 7 and to 99.
            if (GameData.IsTutorialWaiting) {
                return;
            }
            switch (GameData.TutorialPhase)
            {
                case 7:
                    ShowTutorialMessage7();
                    break;
                case 8:
                    ShowTutorialMessage8();
                    break;
                case 9:
                    ShowTutorialMessage9();
                    break;
                // Phase 10 shows nothing on this screen. Phase 99 and any other unlisted value
                // fall through to default.
                case 10:
                    break;
                case 11:
                    ShowTutorialMessage11();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, so childCount stays the same while the
        /// bench loops run and GetChild(i) walks every child.
        /// </summary>
        public void ClearScreen()
        {
            for (int i = 0; i < benchContent.childCount; i++)
            {
                Destroy(benchContent.GetChild(i).gameObject);
            }
            for (int i = 0; i < outerBenchContent.childCount; i++)
            {
                Destroy(outerBenchContent.GetChild(i).gameObject);
            }
            // Every PositionField1 to PositionField9 must exist, or the chained Find call throws.
            // Because Destroy is deferred, Find keeps returning the same RawPlayer child on each
            // inner pass.
            for (int i = 1; i < 10; i++)
            {
                for (int j = 0; j < paneFieldContent.childCount - 1; j++)
                {

                    var pf = paneFieldContent.Find("PositionField" + i).Find("RawPlayer");
                    if (pf != null)
                    {
                        Destroy(pf.gameObject);
                    }
                }
            }
            for (int i = 1; i < 10; i++)
            {
                for (int j = 0; j < paneOrderContent.childCount - 1; j++)
                {
                    var pof = paneOrderContent.Find("OrderField" + i).Find("RawPlayer");
                    if (pof != null)
                    {
                        // Detaching first removes the plate from the row at once. This way the
                        // next inner pass's Find can reach another RawPlayer child, if the row has
                        // one.
                        pof.SetParent(null);
                        Destroy(pof.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// The isload flag is only logged.
        /// </summary>
        public void StartCommon(bool isload)
        {
            Debug.Log("isload" + isload);
            schoolNameText.text = GameData.GetMySchool().Name;
            // GetComponentsInChildren skips inactive objects by default, so a row or field that is
            // inactive at this point is left out of the cached arrays.
            orderFields = paneOrderContent.GetComponentsInChildren<OrderField>();
            fieldPositions = paneFieldContent.GetComponentsInChildren<DropFieldPositionScript>();
            //fieldのrawplayerを作る。
            foreach (var p in GameData.GetMyPlayers())
            {
                CreatePlayerRaw(this.rawPlayerArrangePrefab, p);
            }
            // Runs after all plates exist, so only rows that CreatePlayerRaw did not fill are
            // given leftover numbers.
            this.InitRessOrder();
        }


        /// <summary>
        /// Gives each row without a player the order numbers and positions that filled rows have
        /// not used, then sorts, renames and lays out all rows. SetFieldPositionsForOrders,
        /// SetOrderPositionsForFieldPositions and StartCommon all end here.
        /// </summary>
        private void InitRessOrder()
        {
            // Both pools start as 1 to 9. A slot set to 0 means it is already taken.
            int[] unusedOrderNumbers = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
            int[] unusedPositions = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };

            for (int i = 0; i < orderFields.Length; i++)
            {
                // Only rows that actually hold a plate claim their order number and position.
                if (orderFields[i].GetSetDraggableRawPlayerInChildren() == null)
                {
                    continue;
                }
                for (int j = 0; j < unusedOrderNumbers.Length; j++)
                {
                    if (unusedOrderNumbers[j] == orderFields[i].GetOrderNumber())
                    {
                        unusedOrderNumbers[j] = 0;
                        break;
                    }
                }
                for (int j = 0; j < unusedPositions.Length; j++)
                {
                    if (unusedPositions[j] == orderFields[i].GetNowPosition())
                    {
                        unusedPositions[j] = 0;
                        break;
                    }
                }
            }
            // Drops the zeroed slots, leaving the free values in ascending order.
            unusedOrderNumbers = unusedOrderNumbers.Where((int value) => value != 0).ToArray();
            unusedPositions = unusedPositions.Where((int value) => value != 0).ToArray();
            // Rows not marked IsInited receive free values pairwise in pool order. For example, if
            // the rows for orders 1 to 7 hold positions 1 to 7, the two open rows get order 8 with
            // position 8 and order 9 with position 9. There must be no more open rows than free
            // values, or the indexing throws.
            OrderField[] uninitedFields = this.orderFields.Where((OrderField rof) => !rof.IsInited).ToArray();
            for (int i = 0; i < uninitedFields.Length; i++)
            {
                uninitedFields[i].SetOrderNumber(unusedOrderNumbers[i]);
                uninitedFields[i].SetNowPosition(unusedPositions[i]);
            }
            // Rows are moved to last sibling in ascending order number, so their sibling order
            // matches the batting order. Each row is also renamed to match the "OrderField"
            // lookups. The last row (i = 8) lands at y = 279 - 641.5872 = -362.5872.
            OrderField[] orders = this.orderFields.OrderBy(o => o.GetOrderNumber()).ToArray();
            for (int i = 0; i < orders.Length; i++)
            {
                orders[i].gameObject.name = string.Format("OrderField{0}", orders[i].GetOrderNumber());
                orders[i].transform.SetAsLastSibling();
                orders[i].GetComponent<RectTransform>().anchoredPosition = (this.ORDER_FIELD_TOP_POSITION - (this.ORDER_FIELD_SPAN * i * Vector2.up));
            }
        }

        /// <summary>
        /// NowPosition picks the destination. Above 0 means a starter, with plates in both a
        /// position field and an order row. Exactly 0 means the bench. Below 0 means the
        /// out-of-bench list.
        /// </summary>
        private GameObject CreatePlayerRaw(GameObject prePlayer, Player player)
        {
            GameObject rawPlayerObject = Instantiate<GameObject>(prePlayer);
            // Plate colour follows the position the player trains at, not the position they
            // currently play.
            rawPlayerObject.GetComponent<DraggableRawPlayer>().SetPositionColor(player.TrainingPosition);
            if (player.NowPosition > 0)
            {
                // Starters get a second, independent plate that lives in the order row.
                GameObject orderRawPlayerObject = Instantiate<GameObject>(prePlayer);
                orderRawPlayerObject.GetComponent<DraggableRawPlayer>().SetPositionColor(player.TrainingPosition);
                DraggableRawPlayer draggableField = rawPlayerObject.GetComponent<DraggableRawPlayer>();
                DraggableRawPlayer draggableOrder = orderRawPlayerObject.GetComponent<DraggableRawPlayer>();
                // A row named "OrderField" plus NowOrder must exist. Otherwise Find returns null
                // and GetComponent throws.
                OrderField orderField = this.paneOrderContent.Find("OrderField" + player.NowOrder).GetComponent<OrderField>();
                Transform parent = paneFieldContent.Find("PositionField" + player.NowPosition);
                rawPlayerObject.transform.SetParent(parent, false);
                rawPlayerObject.transform.localPosition = Vector2.zero;
                orderRawPlayerObject.transform.SetParent(orderField.transform, false);
                orderRawPlayerObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                // Stamping the row with this player's order and position lets InitRessOrder treat
                // both values as taken.
                orderField.SetOrderNumber(player.NowOrder);
                orderField.SetNowPosition(player.NowPosition);
                draggableField.PreParentFieldCategory = FieldCategory.Position;
                draggableOrder.PreParentFieldCategory = FieldCategory.Order;
                draggableOrder.Player = player;
                draggableField.Player = player;
                draggableField.SetDisplayName(player.NameFullNamePlate);
                draggableField.SetColorDisplayName(player.IsInjury, player.IsSabotage);
                draggableOrder.SetDisplayName(player.NameFullNamePlate);
                draggableOrder.SetColorDisplayName(player.IsInjury, player.IsSabotage);
                // Marks the row as filled, so InitRessOrder does not overwrite its numbers.
                orderField.IsInited = true;
            }
            else if (player.NowPosition == 0)
            {
                rawPlayerObject.transform.SetParent(benchContent, false);
                DraggableRawPlayer draggableBench = rawPlayerObject.GetComponent<DraggableRawPlayer>();
                draggableBench.Player = player;
                draggableBench.PreParentFieldCategory = FieldCategory.Bench;
                draggableBench.SetDisplayName(player.NameFullNamePlate);
                draggableBench.SetColorDisplayName(player.IsInjury, player.IsSabotage);
            }
            else
            {
                rawPlayerObject.transform.SetParent(outerBenchContent, false);
                DraggableRawPlayer draggableReserve = rawPlayerObject.GetComponent<DraggableRawPlayer>();
                draggableReserve.Player = player;
                draggableReserve.PreParentFieldCategory = FieldCategory.Reserve;
                draggableReserve.SetDisplayName(player.NameFullNamePlate);
                draggableReserve.SetColorDisplayName(player.IsInjury, player.IsSabotage);
            }
            // Only the field or bench plate is returned, not the order-row copy. StartCommon
            // ignores the return value.
            return rawPlayerObject;
        }

        /// <summary>
        /// Tutorial step for phase 7. Two pages from the support character ask the player to try
        /// reordering by drag and drop. After the last page, the order area highlight turns on.
        /// </summary>
        private void ShowTutorialMessage7()
        {
            var contents = new List<string>();
            var names = new List<string>();
            // With no support character set, the speaker name is left empty rather than throwing.
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            string content = "ここで打順と守備位置を決められます。選手は既に配置済みですが、試しにどこか変更してみてください。";
            content += "選手をドラッグ＆ドロップすることで変更できます。";
            contents.Add(content);
            content = "守備位置のプレート（「投」など）だけドラッグして守備位置を入れ替えることもできますが、まずは選手をドラッグして打順変更してみてください。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = names.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => {
                focusOrder.SetActive(true);
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            // Keeps CheckTutorial from reopening this step on the next frame.
            GameData.IsTutorialWaiting = true;
        }

        /// <summary>
        /// Tutorial step for phase 8. It introduces the player info dialog and, after the last
        /// page, moves the highlight from the order area to the dialog's switch button.
        /// </summary>
        private void ShowTutorialMessage8()
        {
            var contents = new List<string>();
            var names = new List<string>();
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            string content = "ところで、生徒をドラッグすると見える選手情報にお気づきでしたか？\n";
            content += "やはり、生徒の性格や能力を理解することは大事なので、その見方をかいつまんで説明します。";
            contents.Add(content);
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            content = "選手情報ダイアログの下の矢印ボタンを押してください。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = names.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () =>
            {
                focusOrder.SetActive(false);
                focusDialogChange.SetActive(true);
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            GameData.IsTutorialWaiting = true;
            isShowTutorialMes = true;

            // The dialog for the first player opens right away, so the switch button the messages
            // refer to is on screen while they are read.
            focusOrder.SetActive(false);
            PanePlayerDialogs.Instance.ClearDialogView();
            PanePlayerDialogs.Instance.ShowDialog(GameData.GetMyPlayers()[0], true, PanePlayerDialogMode.PLAYER);
        }

        /// <summary>
        /// Shown in phase 9 while the fielder dialog is not active. It asks the player to keep
        /// switching and leaves the phase unchanged, so phase 9 checks the dialog again the next
        /// time it runs.
        /// </summary>
        private void ShowTutorialMessage9NotFielderDialog()
        {
            var contents = new List<string>();
            var names = new List<string>();
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            string content = "このように、ダイアログを切り替えることで野手情報や投手情報など、より詳しい情報が見られます。";
            content += "また切り替えボタンを押して、野手情報ダイアログまで切り替えてください。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = names.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => {
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            GameData.IsTutorialWaiting = true;
            isShowTutorialMes = true;
        }

        /// <summary>
        /// Branches on whether the fielder dialog is active in the hierarchy. Only when it is does
        /// the tutorial go on to the sense explanation.
        /// </summary>
        private void ShowTutorialMessage9()
        {
            // The switch-button highlight is hidden in both branches.
            focusDialogChange.SetActive(false);
            if (!PanePlayerDialogs.Instance.PaneFielderDialog.gameObject.activeInHierarchy)
            {
                ShowTutorialMessage9NotFielderDialog();
                return;
            }
            var contents = new List<string>();
            var names = new List<string>();
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            string content = "このように、ダイアログを切り替えることで野手情報や投手情報など、より詳しい情報が見られます。";
            content += "今ご覧になっている野手情報ダイアログは、一番多くの情報が見られます。";
            contents.Add(content);
            names.Add(GameData.Support == null ? "" : GameData.Support.NameFull);

            content = "どこに着目すればいいのか、最初の内は迷うかも知れませんが、";
            content += "このゲームにおいて重要な『センス』についてお教えします。\n";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = names.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => {
                ShowTutorialMessage9Sence();
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            GameData.IsTutorialWaiting = true;
            isShowTutorialMes = true;
        }

        /// <summary>
        /// Explains the sense values that cap skill growth, shown on the first player's fielder
        /// dialog. It uses Messengers (Person objects) instead of name strings, so the manager's
        /// inner thoughts can be shown alongside the support character's pages. Closing it chains
        /// into ShowTutorialMessage9Position.
        /// </summary>
        private void ShowTutorialMessage9Sence()
        {
            var p = GameData.GetMyPlayers()[0];
            // The fielder dialog is forced open here, so the sense highlight always points at a
            // visible dialog.
            PanePlayerDialogs.Instance.ShowDialog(p, true, PanePlayerDialogMode.FIELDER);
            focusDialogChange.SetActive(false);
            focusSence.SetActive(true);
            var contents = new List<string>();
            var messengers = new List<Person>();
            // Each page adds one messenger entry, keeping the two arrays the same length page by
            // page.
            messengers.Add(GameData.Support);
            string content = "『センス』は選手の成長可能な上限で、例えばミート技術は打撃センスを超えることはありません。（見た目の数値がたまに超えることもありますが、とにかく上限に影響しています）";
            contents.Add(content);
            messengers.Add(GameData.Support);

            content = "また、センスと現在の技術に差があるほど技術の成長は早く、センス＝上限に近づくほど成長スピードは鈍くなります。";
            contents.Add(content);
            messengers.Add(GameData.Support);

            content = "新入生など最初のうちはセンスが見えない生徒がいますが、３年生や、技術が上限に近づいた生徒は見えるようになります。";
            contents.Add(content);
            messengers.Add(GameData.Support);
            content = "逆に言うと、今現在高い技術を持っているのにセンスが見えない生徒は、「底が見えない大物」と言えるかもしれませんね。";
            contents.Add(content);
            messengers.Add(GameData.GetManager());
            content = "（なるほど…ではまず誰が将来このチームを背負うことになるか見極めたいな。";
            content += "センスや身体能力が優れた生徒を探して、その育成を中心に練習メニューを考えるか）";
            contents.Add(content);
            messengers.Add(GameData.GetManager());
            content = "（いや、それよりチームのエースを決めなくてはいけないか）";
            contents.Add(content);
            messengers.Add(GameData.Support);
            content = "今のポジションにこだわらず、一度フラットな目線で、投手を育てたいと…";
            content += "では、『練習中のポジション』についてもお教えします。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            // The highlight moves from sense to the convert button before the next message set
            // replaces this one.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => {
                focusSence.SetActive(false);
                focusConvert.SetActive(true);
                ShowTutorialMessage9Position();
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            GameData.IsTutorialWaiting = true;
            isShowTutorialMes = true;
        }

        /// <summary>
        /// Last phase 9 step. It explains the training position and the convert button on the first
        /// player's fielder dialog, then ends the tutorial.
        /// </summary>
        private void ShowTutorialMessage9Position()
        {
            var contents = new List<string>();
            var messengers = new List<Person>();
            var p = GameData.GetMyPlayers()[0];
            PanePlayerDialogs.Instance.ShowDialog(p, true, PanePlayerDialogMode.FIELDER);
            messengers.Add(GameData.Support);
            string content = "こちらで練習中のポジションがわかります。（生徒名プレートの色にも表れてますね）\n";
            content += "今ついているポジションと練習中のポジションは同じとは限りません";
            contents.Add(content);

            messengers.Add(GameData.Support);
            content = "例えばこの編成画面でセカンドに配置していても練習中のポジションが投手の場合、";
            content += "ノックを受けて上がるのは投手の守備力です。";
            contents.Add(content);

            messengers.Add(GameData.Support);
            content = "ただ、試合は別で、試合では自分が守っていたポジションの守備力が上がります。（練習ほど上がりませんが）";
            contents.Add(content);

            messengers.Add(GameData.Support);
            content = "なので、投手にセカンドの練習をさせたい等思ったら、こちらのボタンからポジションを変更してください。";
            content += "コンバートのペナルティはないので、気軽に押してみるといいですよ。";
            contents.Add(content);

            messengers.Add(GameData.Support);
            content = "その他の能力の説明については、ヘルプを見てください。（右上の『？』アイコンより）\n";
            contents.Add(content);

            messengers.Add(GameData.Support);
            content = "以上で一旦説明は終わりです。\n改めて、生徒たちをよろしくお願いします。";
            contents.Add(content);

            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Grad, 5);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;

            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = () => {
                focusConvert.SetActive(false);
                isShowTutorialMes = false;
            };
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            isShowTutorialMes = true;
            // Waiting is cleared and the phase jumps to 99, which CheckTutorial ignores.
            // isShowTutorialMes stays true until the last page closes, which keeps clicks from
            // clearing the dialog.
            GameData.IsTutorialWaiting = false;
            GameData.TutorialPhase = 99;
        }

        /// <summary>
        /// Alternate one-page ending for phase 11. It also hides ImgFocus and moves straight to
        /// phase 99.
        /// </summary>
        private void ShowTutorialMessage11()
        {
            var contents = new List<string>();
            var messengers = new List<string>();
            messengers.Add(GameData.Support == null ? "" : GameData.Support.NameFull);
            string content = "以上で一旦説明は終わりです。\n改めて、選手たちをよろしくお願いします。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessangerName = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;

            // Passes a no-op action instead of null as the end event.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityAction(NoFunction);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
            // A child named ImgFocus must exist, or this line throws.
            transform.Find("ImgFocus").gameObject.SetActive(false);
            GameData.IsTutorialWaiting = false;
            GameData.TutorialPhase = 99;
        }

        private void NoFunction()
        {
            //（何もしない関数）
        }

        /// <summary>
        /// Saves the layout first, so the bench count check sees the current placement.
        /// </summary>
        public void BtnTrainingClick()
        {
            this.ConfirmArrange();
            if (!CheckBenchCount())
            {
                // Shown when more than 18 players are on or around the bench. The scene change is
                // skipped.
                ModalPanel.Instance().MessageBox(null,"",
                    ("ベンチ入り人数が" + 18 + "人を超えています。\nベンチ入り設定をしてください。"), null, null, null
                    ,new UnityAction(NoFunction),false,"Ok",true,false);
                return;
            }
            // The scene change to training happens only once the bench limit is satisfied.
            RunningAsyncTasks.Instance.CheckAwaitLoadScene("TrainingScene");
            return;
        }

        private bool CheckBenchCount()
        {
            // Counts starters and bench players (NowPosition 0 or above) and excludes the
            // out-of-bench list. For example, 9 starters plus 10 bench players gives 19, which
            // returns false.
            return GameData.GetMyPlayers().FindAll(p => p.NowPosition >= 0).Count <= 18;
        }

        /// <summary>
        /// Runs one at-bat from the saved layout and stores the result under the fixed name "test".
        /// </summary>
        public void DoSimulation()
        {
            this.ConfirmArrange();
            var myOrder = new Player[9];
            BattingResult battingResult;
            GameData.GetMyPlayers().ForEach(p =>
            {	// デバッグログ
                Debug.Log(p.NameFull + "は" + p.NowPosition);
                if (p.NowPosition > 0)
                {
                    // The array is indexed by position minus one, so slot 0 is position 1 and slot
                    // 5 is position 6. Positions no starter holds stay null.
                    myOrder[p.NowPosition - 1] = p;
                }
            });
            BattingControler battingControler = new BattingControler();
            // Slots 0 and 1 are cast to Pitcher and Catcher. The cast throws if those players are
            // not of those types, and a null slot passes through the cast as null.
            battingResult = battingControler.DoBatting((Pitcher)myOrder[0], (Catcher)myOrder[1], myOrder[5], myOrder);
            Debug.Log(battingResult.BallPosition + "に飛んだ" + battingResult.ResultKind);
            var dao = new BattingResultDao();
            dao.SaveResult("test", battingResult, (Pitcher)myOrder[0], myOrder[5]);
        }

        /// <summary>
        /// With false, elements in this canvas group stop receiving pointer raycasts.
        /// </summary>
        public void SetCanvasBlockRaycast(bool isBlock)
        {
            this.canvasGroup.blocksRaycasts = isBlock;
        }

        /// <summary>
        /// Copies a plate into the order row whose position equals the given one, then destroys the
        /// source plate. Only the first matching row is used.
        /// </summary>
        public void AddOrderRawPlayer(DraggableRawPlayer rawPlayer, int position)
        {
            for (int i = 0; i < orderFields.Length; i++)
            {
                if (orderFields[i].GetNowPosition() == position)
                {
                    // Instantiate clones the whole plate. The Player and category are then set on
                    // the copy and Init is rerun for it.
                    DraggableRawPlayer component = Instantiate(rawPlayer.gameObject, orderFields[i].transform).GetComponent<DraggableRawPlayer>();
                    component.Player = rawPlayer.Player;
                    component.transform.localPosition = Vector2.zero;
                    component.PreParentFieldCategory = FieldCategory.Order;
                    component.Init(component.Player);
                    // The caller's plate is destroyed, so the caller should use only the new copy
                    // afterwards.
                    Destroy(rawPlayer.gameObject);
                    return;
                }
            }
            // Reached when no order row holds the given position.
            throw new System.NullReferenceException("指定のフィールドポジション上のポジションがオーダーフィールドに存在しません。");
        }

        /// <summary>
        /// Same flow as AddOrderRawPlayer, but the target is the position field with a matching
        /// field position, and the copy's category is Position.
        /// </summary>
        public void AddFieldPositionRawPlayer(DraggableRawPlayer rawPlayer, int position)
        {
            for (int i = 0; i < fieldPositions.Length; i++)
            {
                if (fieldPositions[i].GetFieldPosition() == position)
                {
                    DraggableRawPlayer component = Instantiate(rawPlayer.gameObject, fieldPositions[i].transform).GetComponent<DraggableRawPlayer>();
                    component.Player = rawPlayer.Player;
                    component.transform.localPosition = Vector2.zero;
                    component.PreParentFieldCategory = FieldCategory.Position;
                    component.Init(component.Player);
                    Destroy(rawPlayer.gameObject);
                    return;
                }
            }
            throw new System.NullReferenceException("指定のポジションがフィールドポジション上に存在しません。");
        }

        /// <summary>
        /// Makes the position fields mirror the order rows. After sorting both lists, index i pairs
        /// the row holding the i-th lowest position with the field of the i-th lowest field
        /// position. Position 1 meets field 1 only when each of the nine positions appears once.
        /// </summary>
        public void SetFieldPositionsForOrders()
        {
            //Fieldpositionに追加
            var myOrders = orderFields.OrderBy(o => o.GetNowPosition()).ToArray();
            var myFields = fieldPositions.OrderBy(d => d.GetFieldPosition()).ToArray();

            for (int i = 0; i < myOrders.Length; i++)
            {
                // Reset first, so a row left without a plate comes out uninited and gets refilled
                // by InitRessOrder.
                myOrders[i].IsInited = false;
                DraggableRawPlayer draggableOrder = myOrders[i].GetSetDraggableRawPlayerInChildren();
                DraggableRawPlayer draggableField = myFields[i].GetComponentInChildren<DraggableRawPlayer>();
                if (draggableOrder == null && draggableField == null) { continue; }
                // Both sides hold a plate. The field plate takes the order's player and
                // re-initialises from it.
                if (draggableOrder != null && draggableField != null)
                {
                    draggableField.Player = draggableOrder.Player;
                    Player player = draggableField.Player;
                    draggableField.Init(player);
                    // Moves the plate to the last sibling so it draws over anything else in the
                    // field.
                    draggableField.transform.SetAsLastSibling();
                    myOrders[i].IsInited = true;
                }
                else if (draggableOrder != null && draggableField == null)
                {
                    GameObject obj = Instantiate(draggableOrder.gameObject, myFields[i].transform);
                    obj.transform.localPosition = Vector2.zero;
                    draggableField = obj.GetComponent<DraggableRawPlayer>();
                    draggableField.Player = draggableOrder.Player;
                    draggableField.PreParentFieldCategory = FieldCategory.Position;
                    Player player = draggableField.Player;
                    draggableField.Init(player);
                    myOrders[i].IsInited = true;
                }
                else if (draggableField != null && draggableOrder == null)
                {
                    Destroy(draggableField.gameObject);
                }
            }
            this.InitRessOrder();
        }

        /// <summary>
        /// For each order row, finds the field whose plate holds the same Player reference and sets
        /// the row's position label from that field. Rows whose player is on no field stay uninited
        /// for InitRessOrder.
        /// </summary>
        public void SetOrderPositionsForFieldPositions()
        {
            //order
            var myOrders = orderFields.OrderBy(o => o.GetNowPosition()).ToArray();
            var myFields = fieldPositions.OrderBy(d => d.GetFieldPosition()).ToArray();

            for (int i = 0; i < myOrders.Length; i++)
            {
                myOrders[i].IsInited = false;
                DraggableRawPlayer draggableOrder = myOrders[i].GetSetDraggableRawPlayerInChildren();
                for (int j = 0; j < myFields.Length; j++)
                {
                    DraggableRawPlayer draggableField = myFields[j].GetComponentInChildren<DraggableRawPlayer>();
                    if (draggableOrder != null && draggableField != null)
                    {
                        if (draggableOrder.Player == draggableField.Player)
                        {
                            myOrders[i].GetSetDropOrderPositionInChildren().SetPositionTextKanji(myFields[j].GetFieldPosition());
                            myOrders[i].IsInited = true;
                        }
                    }
                }
            }
            this.InitRessOrder();
        }

        public DraggableRawPlayer GetOrderRawForPositionFieldRaw(DraggableRawPlayer positionFieldRaw)
        {
            // All plates under the order pane are compared by Player reference. The first match is
            // returned, and inactive plates are skipped by GetComponentsInChildren's default.
            DraggableRawPlayer[] c = paneOrderContent.GetComponentsInChildren<DraggableRawPlayer>();

            for (int i = 0; i < c.Length; i++)
            {
                if (c[i].Player == positionFieldRaw.Player)
                {
                    return c[i];
                }
            }
            // Reached when no order plate shares the field plate's player.
            throw new System.NullReferenceException("フィールドポジション上のオブジェクトがオーダーに存在しません。");
        }


        /// <summary>
        /// Same search as GetOrderRawForPositionFieldRaw, but the first match is destroyed instead
        /// of returned.
        /// </summary>
        public void RemoveOrderRawForPositionFieldRaw(DraggableRawPlayer fieldPositionRaw)
        {
            DraggableRawPlayer[] c = paneOrderContent.GetComponentsInChildren<DraggableRawPlayer>();

            for (int i = 0; i < c.Length; i++)
            {
                if (c[i].Player == fieldPositionRaw.Player)
                {
                    Destroy(c[i].gameObject);
                    return;
                }
            }
            throw new System.NullReferenceException("フィールドポジション上のオブジェクトがオーダーに存在しません。");
        }

        public void OnPointerDown()
        {
            // Clicks close the player dialog only when no tutorial message and no modal panel is
            // open.
            if (!isShowTutorialMes && !ModalPanel.Instance().IsPanelActive())
            {
                DialogsToDisable();
            }
        }

        //スタメンとベンチ外のテーブルを切り換える
        public void OnBtnBenchConfig()
        {
            // Each call flips the mode. The pane slides in to x 323 or out to x 718 over 0.3
            // seconds through DOTween, and the button label changes to match.
            IsBenchConfigMode = !IsBenchConfigMode;
            if (IsBenchConfigMode)
            {
                paneOrderBench.transform.DOLocalMove(new Vector2(323f,-63.75f), 0.3f);
                TextBenchBtn.text = "ベンチ入り決定";
                // The bench advice appears only when advice is enabled and its flag has not been
                // set yet.
                if (ConfigData.Instance.AdviceOn && !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.BenchMember))
                {
                    ShowBenchMemberAdvice();
                }
            }else
            {
                paneOrderBench.transform.DOLocalMove(new Vector2(718f, -63.75f), 0.3f);
                TextBenchBtn.text = "ベンチ入り設定";
            }
        }

        /// <summary>
        /// The flag is written before the message is shown, so the advice appears at most once.
        /// </summary>
        private void ShowBenchMemberAdvice()
        {
            ConfigData.PutAdviceFlag(ConfigData.AdviceKey.BenchMember, true);
            var contents = new List<string>();
            var messengers = new List<Person>();
            messengers.Add(GameData.Support);
            string content = "ベンチ入りできるのは、スタメン（オーダー）9人と、控え9人の、計18人までです。人数が超えていたらベンチ外にしてください。";
            contents.Add(content);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = contents.ToArray();
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = new UnityAction(NoFunction);
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
        }

        /// <summary>
        /// Closes the player dialog view.
        /// </summary>
        private void DialogsToDisable()
        {
            PanePlayerDialogs.Instance.ClearDialogView();
        }


        //配置を保存する処理も兼ねている
        public void ConfirmArrange()
        {
            // Walks the rows in batting order and copies each row's position and order number onto
            // the player whose plate sits in it. Rows without a plate are skipped.
            foreach (var field in orderFields.OrderBy(o => o.GetOrderNumber()).ToArray())
            {
                var p = field.GetSetDraggableRawPlayerInChildren();
                var player = p?.Player;
                if (player != null)
                {
                    player.NowPosition = field.GetNowPosition();
                    player.NowOrder = field.GetOrderNumber();
                    // Plates are recoloured from the training position, which this method does not
                    // change.
                    p.SetPositionColor(player.TrainingPosition);
                }
            }
            // Bench plates get 0 for both order and position. CreatePlayerRaw and CheckBenchCount
            // read 0 as bench.
            foreach (var item in benchContent.GetComponentsInChildren<DraggableRawPlayer>())
            {
                item.Player.NowOrder = 0;
                item.Player.NowPosition = 0;
                item.SetPositionColor(item.Player.TrainingPosition);
            }
            // Out-of-bench plates get -1 for both values, which CheckBenchCount excludes from the
            // 18-player limit.
            foreach (var outerBenchItem in outerBenchContent.GetComponentsInChildren<DraggableRawPlayer>())
            {
                outerBenchItem.Player.NowOrder = -1;
                outerBenchItem.Player.NowPosition = -1;
                outerBenchItem.SetPositionColor(outerBenchItem.Player.TrainingPosition);
            }
            // After the players are updated, the position fields are rebuilt from the order rows
            // so both views agree.
            this.SetFieldPositionsForOrders();
        }
    }
}
