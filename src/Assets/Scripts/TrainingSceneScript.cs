/*
 * Builds and shows the scripted dialogues for training-scene events: teammate quarrels, a short
 * roster, injuries, returns from injury or slump, and the tournament lottery. Each method fills
 * two parallel lists, one of speakers and one of lines, and hands them to the
 * PaneEventMessageScript on the PaneEventMessage child. It also sets a MessageEndEvent callback
 * that runs the next step when the dialogue closes. Quarrels lead to the character-advice prompt
 * or to CheckHealthNineEvent, recoveries lead to RefreshRecoverPlayerPanel, and the lottery leads
 * to CheckLotteryComplete, which re-shows itself until TournamentManager.IsCreatingTournament is
 * false. Callers must fill eventPersonList, recoverPlayerList or injuryPlayer before calling.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;

public partial class TrainingSceneScript : MonoBehaviour
{
    /// <summary>
    /// Shows the warning before a quarrel: eventPersonList[1] complains about eventPersonList[0],
    /// then the supporter speaks. The list needs at least two entries, or the indexing throws.
    /// </summary>
    private void ShowPreFightMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        // Speakers are added in the same order as the lines below, so entry i of one array goes
        // with entry i of the other.
        messengers.Add(eventPersonList[1]);
        messengers.Add(eventPersonList[0]);
        messengers.Add(GameData.Support);

        messages.Add("俺、" + eventPersonList[0].NameFirst + "と練習したくねえなあ。");
        messages.Add("（" + eventPersonList[1].NameFirst + "は困ったやつだ…）");
        // The supporter's line has three cases, checked in order. A special or winter training id
        // above 0 gives the encouragement line. Otherwise, if eventPersonList[0] is the manager,
        // the advice is to rework the menu. In any other case the advice is to split the pair into
        // separate menus.
        if (GameData.GetMySchool().SpecialTrainingId > 0 || GameData.GetMySchool().WinterTrainingId > 0)
        {
            //特別合宿中は、トラブルは激励で抑える
            messages.Add("苦しい特訓で皆の心が荒んでいます。でも、皆の心の強さをを信じるしかありませんね…");
        }
        else if (GameData.GetManager() == eventPersonList[0])
        {
            messages.Add(eventPersonList[1].NameFirst + "君には監督のやり方が合わないみたいですね。\n練習メニューを工夫した方がいいんじゃないでしょうか。");
        }
        else
        {
            messages.Add(eventPersonList[0].NameFirst + "君と" + eventPersonList[1].NameFirst + "君は仲が悪いみたいですね。\n練習は別メニューにした方がいいんじゃないでしょうか。");
        }

        // MessageIndex is reset to 0 so the pane starts from the first line and not where an
        // earlier dialogue stopped. The arrays, faces and callbacks are all set before
        // ShowMessage(true) opens it. Each setter looks the child up again by name.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        // Index 2 is the position of the supporter's entry in both arrays.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 2);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        // When the dialogue ends, the character-advice prompt is offered; it returns at once if
        // advice is off or has already been given.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = AscHelpCharacter;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    private void ShowSaviorMessage(List<Player> newPlayers)
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.GetManager());
        messengers.Add(GameData.Support);
        messengers.Add(newPlayers[0]);

        messages.Add("（しまったな。もうすぐ試合なのに、メンバーが足りない…）");
        messages.Add("あちこち声かけまくったら、助っ人してくれる生徒が見つかりました！");
        messages.Add("高校では野球やる気なかったんですが…よろしくお願いします。");

        // A second recruit adds one speaker and one line together, so the two arrays keep the same
        // length: one recruit gives three lines, two give four.
        if (newPlayers.Count > 1)
        {
            messengers.Add(newPlayers[1]);
            messages.Add("俺も付き合いで。");
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Grad, 1);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = ReCheckHealthNine;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    /// <summary>
    /// Tells the manager that the game was cancelled for lack of members. Both lines come from the
    /// supporter and both get the Bad face. NoFunction ends the chain.
    /// </summary>
    private void ShowDisableGameMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);

        messages.Add("もうすぐ試合なのに、メンバーが足りません。");
        messages.Add("残念ですが、試合の予定をキャンセルしました…");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 0);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 1);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    /// <summary>
    /// Same cancellation dialogue as ShowDisableGameMessage, but the first line says the roster is
    /// still short even so.
    /// </summary>
    private void ShowDisableGameMessageAgain()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);

        messages.Add("それでもやっぱり、メンバーが足りません。");
        messages.Add("残念ですが、試合の予定をキャンセルしました…");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 0);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 1);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    /// <summary>
    /// Plays out the quarrel and applies its costs: both people lose motivation, and a random check
    /// may make eventPersonList[1] stop attending. eventPersonList[1] is cast to Player without a
    /// check, so it must be a Player; eventPersonList[0] may be another Person, such as the
    /// manager.
    /// </summary>
    private void ShowFightMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(eventPersonList[1]);
        messengers.Add(eventPersonList[0]);
        messengers.Add(GameData.Support);

        messages.Add(eventPersonList[0].NameFirst + "！　なんでそんな無駄な練習させるんだ！");
        messages.Add("お前こそ、なんでチームの和を乱すようなことばかりするんだ！");
        // During special or winter training the supporter only encourages, and the extra 10-point
        // motivation loss of the Player branch below is not applied.
        if (GameData.GetMySchool().SpecialTrainingId > 0 || GameData.GetMySchool().WinterTrainingId > 0)
        {
            //特別合宿中は、トラブルは激励で抑える
            messages.Add("苦しい特訓で皆の心が荒んでいます。でも、皆の心の強さをを信じるしかありませんね…");
        }
        else if (eventPersonList[0] is Player)
        {
            // When both people are players, the first also loses 10 here on top of the 2 taken
            // below, 12 in all. In the other branches it loses only 2.
            messages.Add("大変です！　" + eventPersonList[0].NameFirst + "君と" + eventPersonList[1].NameFirst + "君がケンカ…までは行きませんが、激しくののしり合って軽くドツキ合っています！");
            ((Player)eventPersonList[0]).Motivation -= 10;
        }
        else
        {
            //'…監督。○君はもう練習したくないそうです。勢いで言ってるだけならいいんですが…。
            messages.Add("…監督。" + eventPersonList[1].NameFirst + "君はもう練習したくないそうです。勢いで言ってるだけならいいんですが…。");
        }

        // Every path costs eventPersonList[1] 10 motivation, and costs eventPersonList[0] 2 when
        // it is a Player. This happens before the sabotage check, so the lowered motivation feeds
        // into it.
        if (eventPersonList[0] is Player)
        {
            ((Player)eventPersonList[0]).Motivation -= 2;
        }
        ((Player)eventPersonList[1]).Motivation -= 10;

        // buffChara shifts the sabotage score by Character: 1 or 3 give +4, 2 gives -2, and any
        // other value keeps -4.
        int buffChara = -4;
        if (eventPersonList[1].Character == 1 || eventPersonList[1].Character == 3)
        {
            buffChara = 4;
        }
        else if (eventPersonList[1].Character == 2)
        {
            buffChara = -2;
        }

        //真面目度が低いと怒って練習に来なくなる
        if (eventPersonList[1].Humanity * 2 + buffChara + (((Player)eventPersonList[1]).Motivation) < UnityEngine.Random.Range(0, 26))
        {
            ((Player)eventPersonList[1]).IsSabotage = true;
            // Reached when Humanity*2 + buffChara + Motivation is below Random.Range(0, 26), a
            // roll from 0 to 25. Example: Humanity 5, Character 2 and Motivation 10 give 10 - 2 +
            // 10 = 18, so rolls 19 to 25 (7 of 26) cause sabotage. A score of 25 or more never
            // causes it, and a negative score always does. The manager's added line keeps the
            // arrays aligned.
            messengers.Add(GameData.GetManager());
            messages.Add("（それから、" + eventPersonList[1].NameFirst + "は練習に姿を見せなくなった…）");

            // After a sabotage, the end callback runs CheckHealthNineEvent through SabotageToRest
            // instead of offering the character advice.
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = SabotageToRest;

        }
        else
        {
            transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = AscHelpCharacter;
        }

        // MessageEndEvent was already chosen in the branch above, so it is the one setter not
        // repeated here. The Bad face goes to entry 2, the supporter's line.
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 2);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Uses a Yes/No modal to offer an explanation of the personality types. It does nothing if
    /// advice is switched off or the Character advice flag is already set.
    /// </summary>
    private void AscHelpCharacter()
    {
        if (!ConfigData.Instance.AdviceOn || ConfigData.AdviceFlags[ConfigData.AdviceKey.Character])
        {
            return;
        }

        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);

        // Yes and No both route to ExplainHelpCharacter, which marks the advice as given either
        // way.
        ModalPanel.Instance().MessageBox(null,
        "アドバイス",
        "性格についての説明を受けますか？",
        delegate { ExplainHelpCharacter(true); },
        delegate { ExplainHelpCharacter(false); },
        NoFunction,
        NoFunction,
        false,
        "YesNo", true, false);

    }
    /// <summary>
    /// Sets the Character advice flag before it checks the answer, so declining also stops
    /// AscHelpCharacter from asking again. On Yes it shows five supporter lines about the four
    /// types and their affinities.
    /// </summary>
    private void ExplainHelpCharacter(bool isYes)
    {
        ConfigData.AdviceFlags[ConfigData.AdviceKey.Character] = true;

        if (!isYes)
        {
            return;
        }

        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        // There is one supporter entry per line below, so the five speakers match the five
        // messages.
        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);
        messengers.Add(GameData.Support);

        messages.Add("性格には、王様、軍人、学者、職人の4タイプがあります。");
        messages.Add("王様は軍人に従いやすく、軍人は学者に、学者は職人に、職人は王様に従いやすいので、例えば軍人がリーダーであれば王様は練習に集中し、やる気を維持できます。");
        messages.Add("しかしこれは逆の関係でもあり、王様がリーダーであれば軍人は王様に逆らってやる気が下がっていきます。やる気がないと練習の効果が出ません。");
        messages.Add("また、正反対の関係にある王様と学者、軍人と職人は相性が悪く、同じ練習場所にいるとたまにトラブルが発生します。");
        messages.Add("性格が合わなくても、お互い…特にリーダーの人間性が高ければある程度トラブルは避けられるのですが…");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Announces players back from injury by joining every name in recoverPlayerList into one line.
    /// The recovery panel is refreshed when the dialogue ends.
    /// </summary>
    private void ShowRecoverMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);

        string playerName = "";
        // Each name gets the 君 suffix, and names are joined with the ideographic comma: players A
        // and B give A君、B君. An empty list leaves the string empty.
        foreach (Player player in recoverPlayerList)
        {
            if (playerName.Length == 0)
            {
                playerName = playerName + player.NameFirst + "君";
            }
            else
            {
                playerName = playerName + "、" + player.NameFirst + "君";
            }
        }

        // The first returning player speaks the second line only when the list has an entry.
        if (recoverPlayerList.Count > 0)
        {
            messengers.Add(recoverPlayerList[0]);
        }
        messages.Add("監督、" + playerName + "がケガから復帰しました。\n慎重に練習メニューを組んであげましょう。");

        messages.Add("またよろしくお願いします。今野球にめっちゃ飢えてます！");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = RefreshRecoverPlayerPanel;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Reports that players left their slump. Only recoverPlayerList[0] is named and speaks, with a
    /// plural suffix covering the rest, so the list must not be empty.
    /// </summary>
    private void ShowEscapeSlumpMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);
        string playerName = recoverPlayerList[0].NameFirst + "君";

        messages.Add(playerName + "たちが不振から脱したようですね。");
        messengers.Add(recoverPlayerList[0]);
        messages.Add("戻った…いや、何かつかんだ…気がする。");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = RefreshRecoverPlayerPanel;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

    }

    /// <summary>
    /// Reports the players in eventPersonList who fell into a slump: the first one complains, then
    /// the supporter names them all. The foreach casts each entry to Player, so every entry must be
    /// one.
    /// </summary>
    private void ShowSlumpMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(eventPersonList[0]);
        messages.Add("全く練習に付いていけてない…皆はなんであれができるんだ？");
        messengers.Add(GameData.Support);
        string playerName = "";
        foreach (Player player in eventPersonList)
        {
            if (playerName.Length == 0)
            {
                playerName = playerName + player.NameFirst + "君";
            }
            else
            {
                playerName = playerName + "、" + player.NameFirst + "君";
            }
        }

        messages.Add("監督、" + playerName + "がスランプに陥ったようです。\n練習の内容が彼には高度過ぎるのではありませんか？");

        // The two slump advice lines appear only the first time, and only with advice on. The flag
        // is stored before the lines are added, so later slumps skip them.
        if (ConfigData.Instance.AdviceOn && !ConfigData.GetAdviceFlag(ConfigData.AdviceKey.Slump))
        {
            ConfigData.PutAdviceFlag(ConfigData.AdviceKey.Slump, true);
            messengers.Add(GameData.Support);
            //スランプになると、調子がなかなか上がらなくなります。
            messages.Add("スランプになると、調子がなかなか上がらなくなります。");
            messengers.Add(GameData.Support);
            //'スランプを脱する方法ですが、試合で結果が出たり、紅白戦、または練習レベル１の簡単な練習をきっかけに抜け出せる事があります。
            messages.Add("スランプを脱する方法ですが、試合で結果が出たり、紅白戦、または練習レベル１の簡単な練習をきっかけに抜け出せる事があります。");
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = RefreshRecoverPlayerPanel;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Same pattern as ShowRecoverMessage, for players returning to the club, with a different
    /// announcement and reply.
    /// </summary>
    private void ShowReturnClubMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);

        string playerName = "";
        foreach (Player player in recoverPlayerList)
        {
            if (playerName.Length == 0)
            {
                playerName = playerName + player.NameFirst + "君";
            }
            else
            {
                playerName = playerName + "、" + player.NameFirst + "君";
            }
        }

        if (recoverPlayerList.Count > 0)
        {
            messengers.Add(recoverPlayerList[0]);
        }
        messages.Add("監督、" + playerName + "が復帰しました。");

        messages.Add("先生…野球が、したいです…！");
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = RefreshRecoverPlayerPanel;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);
    }

    /// <summary>
    /// Announces injuryPlayer's injury and its cause, then clears the field. isFromGame picks the
    /// opening line: after a game or during practice.
    /// </summary>
    private void ShowInjuryMessage(bool isFromGame)
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);

        string reasonText;

        if (isFromGame)
        {
            string addMessage = "";
            // In the after-game case, any InjuryReason above 0 adds a note that the injury came
            // from practice and was hidden.
            if (injuryPlayer.InjuryReason > 0)
            {
                addMessage += "\nどうも練習でのケガを隠してたようです。";
            }
            messages.Add("監督大変です！ \n試合の後、" + injuryPlayer.NameFirst + "君がケガしてるのが判りました。" + addMessage);

        }
        else
        {
            messages.Add("監督大変です！ \n練習中に" + injuryPlayer.NameFirst + "君がケガをしました！");
        }

        messengers.Add(GameData.GetManager());
        // The manager's reflection depends on InjuryReason. Reason 2 blames a practice level too
        // high for his technique, reason 1 blames practice too hard for his body, and any other
        // value gives a general regret.
        if (injuryPlayer.InjuryReason == 2)
        {
            messages.Add("（あいつの技術はまだまだなのに、レベルの高すぎる練習をさせてしまったか…）");
        }
        else if (injuryPlayer.InjuryReason == 1)
        {
            messages.Add("（あいつの身体はまだできあがってないのに、厳しい練習をさせすぎてしまったか…）");
        }
        else
        {
            messages.Add("（しまった…何とかできなかったのだろうか。あそこで無理をさせなければ…）");
        }

        messengers.Add(injuryPlayer);
        reasonText = "";
        // Any Character other than 0 adds an apology to the player's line. That apology then adds
        // the manager's reply as the fourth speaker and line. Character 0 ends on the injury span;
        // for example, InjurySpan 14 shows 全治14日.
        if (injuryPlayer.Character != 0)
        {
            reasonText = "\n監督、すみません";
        }
        messages.Add("全治" + injuryPlayer.InjurySpan.ToString() + "日だそうです。" + reasonText);
        if (reasonText.Length > 0)
        {
            messengers.Add(GameData.GetManager());
            messages.Add("何を謝る。謝るのはこっちだ。\n…すまなかった。");
        }

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().SetFaceType(PaneEventMessageScript.FaceType.Bad, 0);
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = InjuryToBed;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        // Cleared only after every line has been built from it; the messengers array still holds
        // the player for display. A later call needs injuryPlayer set again first.
        injuryPlayer = null;
    }

    /// <summary>
    /// Re-runs CheckHealthNineEvent, as SabotageToRest does, so the roster check runs again after a
    /// player is lost to injury.
    /// </summary>
    private void InjuryToBed()
    {
        CheckHealthNineEvent();
    }

    private void SabotageToRest()
    {
        CheckHealthNineEvent();
    }

    /// <summary>
    /// Announces the tournament draw, then sets TournamentManager.IsCreatingTournament and calls
    /// SetTournamentSchedule. The dialogue is opened before the schedule is made, and its end
    /// callback waits on the flag.
    /// </summary>
    private void ShowLotteryMessage()
    {
        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);
        //今日は大会の抽選日です。\nどこと当たるかドキドキしますね！
        string tournamentName = "大会";
        string message = "今日は" + tournamentName + "の抽選日です。\nどこと当たるかドキドキしますね！";
        messages.Add(message);
        messengers.Add(GameData.Support);

        messages.Add("………");



        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CheckLotteryComplete;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        // The flag is raised before SetTournamentSchedule runs. CheckLotteryComplete treats the
        // draw as still running until the flag is false again.
        TournamentManager.IsCreatingTournament = true;
        SetTournamentSchedule();

    }
    /// <summary>
    /// Runs when a lottery dialogue closes. If the draw is finished it moves to the result message.
    /// Otherwise it shows a one-line drawing notice whose end callback is this method, so the
    /// notice returns after each close until IsCreatingTournament turns false.
    /// </summary>
    private void CheckLotteryComplete()
    {
        if (!TournamentManager.IsCreatingTournament)
        {
            ShowLotteryCompleteMessage();
            return;
        }

        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);

        messages.Add("（抽選中です）………");

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = CheckLotteryComplete;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);


    }

    /// <summary>
    /// Refreshes the tournament button before saying the draw is done, so the button the message
    /// points to is current. DspScheduleMessage runs after the dialogue is opened.
    /// </summary>
    private void ShowLotteryCompleteMessage()
    {
        RefreshTournamentButton();

        List<string> messages = new List<string>();
        List<Person> messengers = new List<Person>();

        messengers.Add(GameData.Support);
        //'組み合わせが決まりました\n「大会情報」ボタンから確認してください\n他の高校も練習試合の時より力が上がってるようですよ
        string message = "組み合わせが決まりました！\n「大会情報」ボタンから確認してください。他の高校も練習試合の時より力が上がってるようですよ！";
        messages.Add(message);

        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageIndex = 0;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messengers = messengers.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().Messages = messages.ToArray();
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageBackEvent = null;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().MessageEndEvent = NoFunction;
        transform.Find("PaneEventMessage").GetComponent<PaneEventMessageScript>().ShowMessage(true);

        DspScheduleMessage();
    }

}
