/*
 * Shows a draggable info pane for one training plan: its name, level, stress or motivation effect,
 * explanation, and the training leader with the skill the plan relies on. ShowTrainingInfo fills
 * the pane, brings it to the front and may queue one piece of advice through PaneEventMessage.
 * ShowLeader keeps the leader as a Manager plus a position in _manager and _position, which
 * OnLeaderClicked later hands to PaneManager. Rank letters are mapped to sprites by
 * GetSpriteForRank.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using BaseballGameCommon;
using BaseballGameCommon.PlayerModel;
using BaseballGameCommon.BattedBallModel;
using BaseballGameCommon.PlayerState;
using WindowSort;
using UnityEngine.EventSystems;

[RequireComponent(typeof(WindowElement))]
public class PaneTrainingInfoScript : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    private static PaneTrainingInfoScript instance = null;
    /// <summary>
    /// Looked up lazily as the PaneTrainingInfo child of the training scene and cached after the
    /// first access. Because Unity's == treats a destroyed object as null, a destroyed pane is
    /// looked up again.
    /// </summary>
    public static PaneTrainingInfoScript Instance
    {
        get
        {
            if (instance == null)
            {
                instance = TrainingSceneScript.Instance.transform.Find("PaneTrainingInfo").GetComponent<PaneTrainingInfoScript>();
            }
            return instance;
        }
    }
    [SerializeField] private AudioSource audioSe = null;
    /// <summary>
    /// Indexed by GetSpriteForRank: 0 to 6 for S to F, and 7 for any other string.
    /// </summary>
    [SerializeField] private Sprite[] rankSprites = new Sprite[8];
    /// <summary>
    /// Indexed by Humanity - 1, clamped below at 0.
    /// </summary>
    [SerializeField] private Sprite[] humanNatureSprites = new Sprite[10];
    /// <summary>
    /// Indexed by Level - 1, clamped below at 0.
    /// </summary>
    [SerializeField] private Sprite[] levelSprites = new Sprite[3];
    [SerializeField] private FixedRawPlate rawPlate = null;
    [SerializeField] private Image levelImage = null;

    /// <summary>
    /// Position given to the plate and to PaneManager: 0 for a Manager leader, otherwise the
    /// player's TrainingPosition.
    /// </summary>
    private int _position;
    /// <summary>
    /// Null when no leader is set, which makes OnLeaderClicked do nothing.
    /// </summary>
    private Manager _manager;

    public void SetSoundConfig()
    {
        // Muted when the master switch or the sound switch is off; the volume is SoundVolume as a
        // percent times 1.28.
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
        // Offset from the pointer to the pane position at the start of the drag.
        dragStartPointerPosCenterDiff = (Vector2)this.transform.position - eventData.position;
    }

    /// <summary>
    /// The start-position terms cancel, so the pane follows the pointer at the fixed grab offset,
    /// with z set to 0.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        //ドラッグ
        this.transform.position = dragStartTransformPos + eventData.position - dragStartTransformPos + dragStartPointerPosCenterDiff;
    }

    #endregion

    /// <summary>
    /// 表示する練習情報を渡し、タッチされていない時用の押すと使われる練習情報の枠を表示する。
    /// </summary>
    /// <param name="train"></param>
    public void ShowTrainingInfo(TrainingStrategy train, Person leader)
    {

        // Sound settings are reapplied and the window is brought to the front before it is
        // activated.
        SetSoundConfig();
        GetComponent<WindowElement>().SetFront();
        gameObject.SetActive(true);
        transform.Find("DspName").GetComponent<Text>().text = train.Name;
        transform.Find("DspLevel").GetComponent<Text>().text = train.Level.ToString();
        // Level 1 picks sprite 0 and level 3 picks sprite 2; any level of 1 or less gives 0.
        levelImage.sprite = levelSprites[(train.Level - 1 > 0 ? train.Level - 1 : 0)];

        string str = "ストレス：" + train.BaseMotivateDrain;
        // A negative drain is shown as a motivation gain with its sign flipped, so -3 shows as
        // やる気UP：3. A drain of 0 or more is shown as ストレス with its value.
        if (train.BaseMotivateDrain < 0)
        {
            int motivationUp = train.BaseMotivateDrain * -1;
            str = "やる気UP：" + motivationUp;
        }
        transform.Find("PaneExplain").Find("DspExplain").GetComponent<Text>().text = str + "\n" + train.Explain;

        ShowLeader(train, leader);

        // 新規ならヘルプ表示
        if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainingInfo])
        {
            // At most one piece of advice runs per call, in this order of priority, and the bunt
            // and breaking-ball advice only for their own plans. Each one sets its flag first, so
            // it is shown only once.
            ShowTrainingInfoAdvice(leader);
        }
        else if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.Bant] && train.TrainingPlanEnum == TrainingStrategy.TrainingPlan.Bant)
        {
            ShowBantAdvice();
        }
        else if (ConfigData.Instance.AdviceOn && !ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainBreakingBall] && train.TrainingPlanEnum == TrainingStrategy.TrainingPlan.PitchingBreakingBall)
        {
            ShowBreakingBallAdvice();
        }
    }

    private void ShowTrainingInfoAdvice(Person leader)
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainingInfo] = true;
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add("練習レベルは３段階あって、練習レベルと生徒のレベルに差がありすぎると、適切な練習効果が得られません。");
        messengers.Add(GameData.Support);
        messages.Add("目安としては、能力6ならレベル1、能力16ならレベル2、能力26以上ならレベル3が適切となります。");
        // The third line depends on whether a training leader has been chosen.
        if (leader != null)
        {
            messengers.Add(GameData.Support);
            messages.Add("また、リーダーをタッチするとリーダーの能力が解るので、リーダーの得意分野での練習をさせるようにしましょう。");
        }
        else
        {
            messengers.Add(GameData.Support);
            messages.Add("今は練習リーダーが決まっていないので、リーダー決定をお勧めします。もっとも、リーダーの能力が低い場合はリーダーなしの自主トレの方がいい時もありますが…");
        }
        var script = transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        script.MessageIndex = 0;
        script.Messengers = messengers.ToArray();
        script.Messages = messages.ToArray();
        script.MessageBackEvent = null;
        script.MessageEndEvent = NoFunction;
        script.ShowMessage(true);
    }

    private void ShowBantAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.Bant] = true;
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add("ついおろそかになりがちなバント練習ですが、バントは打撃センスに関係なく誰でも最大40になる良さがあります。（成長スピードは打撃センスに影響します）");
        messengers.Add(GameData.Support);
        messages.Add("足の速い生徒のバントを鍛えて、試合でセーフティーバントさせるのもよいでしょう。");
        var script = transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        script.MessageIndex = 0;
        script.Messengers = messengers.ToArray();
        script.Messages = messages.ToArray();
        script.MessageBackEvent = null;
        script.MessageEndEvent = NoFunction;
        script.ShowMessage(true);
    }

    private void ShowBreakingBallAdvice()
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.TrainBreakingBall] = true;
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();
        messengers.Add(GameData.Support);
        messages.Add("変化球練習は手持ちの球種の精度を上げるのが主目的で、新球は通常身につかないのですが、たまに練習仲間から変化球を教わる事があります。");
        messengers.Add(GameData.Support);
        messages.Add("新球を習得する可能性はごくまれですが、同じ体格、同じ腕の角度、そして性格的に相性のいい相手から教わるほど習得確率が上がるので、考えて練習相手を選びましょう。");
        var script = transform.parent.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>();
        script.MessageIndex = 0;
        script.Messengers = messengers.ToArray();
        script.Messages = messages.ToArray();
        script.MessageBackEvent = null;
        script.MessageEndEvent = NoFunction;
        script.ShowMessage(true);
    }

    private void NoFunction()
    {

    }

    private void ShowLeader(TrainingStrategy train, Person leader)
    {
        if (leader == null)
        {
            // No leader: the plate shows なし with position 10, the humanity icon becomes
            // transparent, and the skill reads -.
            _manager = null;
            rawPlate.Init("なし", "", false, false, 10);
            transform.Find("DspLeaderHumanity").GetComponent<Image>().color = Color.clear;
            transform.Find("LblLeaderSkill1").GetComponent<Text>().text = TrainingStrategy.LeaderSkillToString(train.LeaderSkillEnum);
            transform.Find("DspLeaderSkill1").GetComponent<Image>().enabled = false;
            Text leaderSkillText = transform.Find("DspLeaderSkill1Text").GetComponent<Text>();
            leaderSkillText.enabled = true;
            leaderSkillText.text = "-";
        }
        else
        {
            if (leader is Manager)
            {
                // A Manager leader is used directly, with position 0.
                _manager = (Manager)leader;
                _position = 0;
            }
            else
            {
                // Any other leader must be a Pitcher, or the cast throws InvalidCastException. It
                // is converted through Manager.CreateManager and keeps its TrainingPosition.
                _manager = Manager.CreateManager((Pitcher)leader);
                _position = ((Player)leader).TrainingPosition;
            }
            rawPlate.Init(_manager.NameFirst, _manager.NameLast, false, false, _position);
            // Humanity 1 maps to sprite 0, and any value of 1 or less gives 0.
            int humanityIndex = _manager.Humanity - 1 > 0 ? _manager.Humanity - 1 : 0;
            Image humanity = transform.Find("DspLeaderHumanity").GetComponent<Image>();
            humanity.sprite = humanNatureSprites[humanityIndex];
            humanity.color = Color.white;

            transform.Find("LblLeaderSkill1").GetComponent<Text>().text = TrainingStrategy.LeaderSkillToString(train.LeaderSkillEnum);
            Image image = transform.Find("DspLeaderSkill1").GetComponent<Image>();
            Text leaderSkillText = transform.Find("DspLeaderSkill1Text").GetComponent<Text>();
            // Rank-based skills show a sprite and hide the text, while Character and unknown
            // skills show text and hide the sprite, so exactly one of the two is visible.
            switch (train.LeaderSkillEnum)
            {
                case TrainingStrategy.LeaderSkill.Battery:
                    // Ability40ToStr gives the rank string that GetSpriteForRank turns into a
                    // sprite.
                    image.sprite = GetSpriteForRank(Player.Ability40ToStr(_manager.SkillBattery));
                    image.enabled = true;
                    leaderSkillText.enabled = false;
                    break;
                case TrainingStrategy.LeaderSkill.Batting:
                    image.sprite = GetSpriteForRank(Player.Ability40ToStr(_manager.SkillBat));
                    image.enabled = true;
                    leaderSkillText.enabled = false;
                    break;
                case TrainingStrategy.LeaderSkill.Character:
                    leaderSkillText.text = _manager.CharacterString();
                    leaderSkillText.enabled = true;
                    image.enabled = false;
                    break;
                case TrainingStrategy.LeaderSkill.Fielding:
                    image.sprite = GetSpriteForRank(Player.Ability40ToStr(_manager.SkillFielder));
                    image.enabled = true;
                    leaderSkillText.enabled = false;
                    break;
                case TrainingStrategy.LeaderSkill.Running:
                    image.sprite = GetSpriteForRank(Player.Ability40ToStr(_manager.SkillRun));
                    image.enabled = true;
                    leaderSkillText.enabled = false;
                    break;
                default:
                    leaderSkillText.text = "";
                    leaderSkillText.enabled = true;
                    image.enabled = false;
                    break;
            }
        }
    }

    public void OnBtnClose()
    {
        gameObject.SetActive(false);
    }

    public void OnLeaderClicked()
    {
        if (_manager == null)
        {
            return;
        }
        // Opens the leader's details using the Manager and position stored by the last ShowLeader.
        transform.parent.Find("PaneManager").GetComponent<PaneManagerScript>().ShowManagerInfo(_manager, _position, true);
    }

    public Sprite GetSpriteForRank(string rankStr)
    {
        switch (rankStr)
        {
            case "S":
                return rankSprites[0];
            case "A":
                return rankSprites[1];
            case "B":
                return rankSprites[2];
            case "C":
                return rankSprites[3];
            case "D":
                return rankSprites[4];
            case "E":
                return rankSprites[5];
            case "F":
                return rankSprites[6];
            // Any unmatched string, null included, falls through to the last sprite.
            default:
                return rankSprites[7];
        }
    }
}
