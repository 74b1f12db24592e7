/*
 * Draws the game scene's diamond: the player figures and name plates, uniform colors, the battery
 * heart icon, the batter and pitcher skill status icons, and the tweened ball. playerObjs and
 * rawPlayers share slot indices, so SetInfo fills or clears both for one slot. Later calls such as
 * ShowStatusIcon and GetRunnerActive read base occupancy back from the active state of playerObjs
 * 1 to 3. Runner animations hide a slot's static figure and move the sprite at slot plus 9
 * instead. LocationToLocalPosition turns field coordinates into local UI positions for bases,
 * runners and the ball.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GameScene
{
    public class DiamondView : MonoBehaviour
    {
        /// <summary>
        /// Figures indexed by slot: 1 to 3 are read as base occupancy, 4 is mirrored by throwing
        /// hand, 5 and 6 are the two batting-side figures, 7 and 8 are the moving fielders, and 9
        /// to 12 are the moving runner sprites for slots 0 to 3. Start hides 7 to 12, so the array
        /// needs at least 13 entries.
        /// </summary>
        [SerializeField] GameObject[] playerObjs;
        /// <summary>
        /// Name plates indexed like playerObjs; the local positions of entries 4 and 5 also serve
        /// as the start and end of the pitch animation.
        /// </summary>
        [SerializeField] RawPlayerGame[] rawPlayers;

        [SerializeField] Image ballImage;

        private const int RIGHT_BAT_INDEX = 5;
        private const int LEFT_BAT_INDEX = 6;
        private const int CATCH_PLAYER_INDEX = 7;
        private const int UNCATCH_PLAYER_INDEX = 8;

        [SerializeField] private Sprite IconSourceStatusPlus;
        [SerializeField] private Sprite IconSourceStatusMinus;
        [SerializeField] private Sprite IconSourceHeartPlus;
        [SerializeField] private Sprite IconSourceHeartMinus;

        /// <summary>
        /// Icons are hidden by a clear color rather than by deactivation, so ShowStatusIcon and
        /// ShowPitcherHeartIcon reveal one by setting it to white.
        /// </summary>
        [SerializeField] private Image[] IconPitcherStatuses;
        [SerializeField] private Image[] IconBatterStatuses;
        [SerializeField] private Image IconPitcherHeart;
        [SerializeField] GameObject ToolTip;

        /// <summary>
        /// Every rawPlayers slot goes through SetInfo with null, which also hides the matching
        /// playerObjs entry; the moving figures 7 to 12 are hidden separately, as EndDefencePlay
        /// does.
        /// </summary>
        void Start()
        {
            for (int i = 0; i < rawPlayers.Length; i++)
            {
                SetInfo(i, null);
            }
            for (int i = 7; i < 13; i++)
            {
                playerObjs[i].SetActive(false);
            }
            foreach (Image i in IconBatterStatuses)
            {
                i.color = Color.clear;
            }
            IconPitcherHeart.color = Color.clear;
            foreach (Image i in IconPitcherStatuses)
            {
                i.color = Color.clear;
            }
            ToolTip.SetActive(false);
        }

        /// <summary>
        /// Occupancy is read from whether the slot's figure is active, so it reflects only the last
        /// SetInfo, visibility or animation call that touched that figure.
        /// </summary>
        public bool GetRunnerActive(int basePos)
        {
            return playerObjs[basePos].activeSelf;
        }

        /// <summary>
        /// A null player clears the slot: the name plate is unfocused and hidden and the figure
        /// hidden, and clearing slot 5 hides the slot 6 figure too. Otherwise the player is
        /// attached to the plate and figure touch scripts, and the figure is shown and colored
        /// depending on the slot. batHand picks the batting figure at slot 5: 0 shows slot 5, 1
        /// shows slot 6, and the default -1 shows neither.
        /// </summary>
        public void SetInfo(int basePos, Player player, int batHand = -1)
        {
            RawPlayerGame rawPlayer = rawPlayers[basePos];
            if (player == null)
            {
                rawPlayer.Unfocus();
                rawPlayer.gameObject.SetActive(false);
                playerObjs[basePos].SetActive(false);
                if (basePos == RIGHT_BAT_INDEX)
                {
                    playerObjs[LEFT_BAT_INDEX].SetActive(false);
                }
                return;
            }

            rawPlayer.GetComponent<TouchPlayerScript>().Player = player;
            rawPlayer.SetPlayer(player);
            // Only the first name is displayed; the second name part is passed empty.
            rawPlayer.SetDisplayName(player.NameFirst, string.Empty);
            rawPlayer.gameObject.SetActive(true);
            if (basePos >= 1 && basePos <= 3)
            {
                playerObjs[basePos].SetActive(true);
                SetUniformColor(playerObjs[basePos], player);
            }
            else if (basePos == 4)
            {
                // Slot 4 is flipped and colored only when its figure is not already visible, so a
                // later call while it stays visible leaves flip and colors as they are;
                // SetDefencePlayerImageInfo redoes both.
                if (!playerObjs[basePos].activeSelf)
                {
                    // ThrowHand 1 keeps the x scale at 1; any other value mirrors the figure with
                    // -1.
                    playerObjs[basePos].transform.localScale = new Vector3(player.ThrowHand == 1 ? 1 : -1, 1, 1);
                    playerObjs[basePos].SetActive(true);
                    SetUniformColor(playerObjs[basePos], player);
                }
            }
            if (basePos == RIGHT_BAT_INDEX)
            {
                playerObjs[RIGHT_BAT_INDEX].SetActive(batHand == 0);
                playerObjs[LEFT_BAT_INDEX].SetActive(batHand == 1);
                SetUniformColor(playerObjs[RIGHT_BAT_INDEX], player);
                SetUniformColor(playerObjs[LEFT_BAT_INDEX], player);
                playerObjs[RIGHT_BAT_INDEX].GetComponent<TouchPlayerScript>().Player = player;
                playerObjs[LEFT_BAT_INDEX].GetComponent<TouchPlayerScript>().Player = player;


            }
            // Runs for every set slot, including 0, so GetRunner can read the player back; a null
            // call returns early and leaves the previous reference in place.
            playerObjs[basePos].GetComponent<TouchPlayerScript>().Player = player;
            // The batter status icons are laid out again on every non-null call, whatever the
            // slot, 35 units apart at y -209: batHand 1 places them right to left from x 48 (48,
            // 13, -22, ...), any other value left to right from x -37 (-37, -2, 33, ...).
            for (int i = 0; i < IconBatterStatuses.Length; i++)
            {
                if (batHand == 1)
                {
                    IconBatterStatuses[i].transform.localPosition = new Vector2(48 - i * 35, -209);
                }
                else
                {
                    IconBatterStatuses[i].transform.localPosition = new Vector2(-37 + i * 35, -209);
                }
            }
        }


        /// <summary>
        /// The icon is hidden first, so a zero match value leaves it hidden. The stored effect is
        /// the match value divided by five, e.g. 10 gives 2, and the sign picks the plus or minus
        /// heart sprite.
        /// </summary>
        public void ShowPitcherHeartIcon(Player pitcher, Player catcher)
        {
            IconPitcherHeart.color = Color.clear;
            var value = BattingControler.GetBatteryMatchEffect(pitcher as Pitcher, catcher as Catcher);
            IconPitcherHeart.GetComponent<IconHeartScript>().Effect = value / 5;
            if (value > 0)
            {
                IconPitcherHeart.sprite = IconSourceHeartPlus;
                IconPitcherHeart.color = Color.white;
            }
            else if (value < 0)
            {
                IconPitcherHeart.sprite = IconSourceHeartMinus;
                IconPitcherHeart.color = Color.white;
            }
        }

        /// <summary>
        /// All icons are reset to clear with no skill and no effect. Each skill is then tested in a
        /// fixed order, and every one whose condition holds takes the next free icon, with pitcher
        /// and batter counting separately. Occupancy comes from the active state of playerObjs 1 to
        /// 3, so SetInfo must already reflect the current runners. Indices past 4 are skipped by
        /// the Show helpers while the counter still advances.
        /// </summary>
        public void ShowStatusIcon(Player pitcher, Player batter, Score myScore, int pointGap, int ining, List<BattingResult> battingResultList)
        {
            int iconIndex = 0;
            int iconIndexBat = 0;
            foreach (Image image in IconBatterStatuses)
            {
                image.color = Color.clear;
                image.GetComponent<IconStatusScript>().RelateSkill = 0;
                image.GetComponent<IconStatusScript>().Effect = 0;
            }
            foreach (Image image in IconPitcherStatuses)
            {
                image.color = Color.clear;
                image.GetComponent<IconStatusScript>().RelateSkill = 0;
                image.GetComponent<IconStatusScript>().Effect = 0;
            }


            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.StartUp))
            {
                if (ining == 1)
                {
                    ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.StartUp);
                    iconIndex++;
                }
            }
            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.Pinch))
            {
                // The effect adds the skill value once for each of slots 2 and 3 that is occupied,
                // e.g. value 3 with both occupied gives 6.
                if (playerObjs[2].activeSelf || playerObjs[3].activeSelf)
                {
                    int value = 0;
                    if (playerObjs[2].activeSelf)
                    {
                        value += pitcher.GetSpecialSkillValue(Player.Skill.Pinch);
                    }
                    if (playerObjs[3].activeSelf)
                    {
                        value += pitcher.GetSpecialSkillValue(Player.Skill.Pinch);
                    }
                    ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.Pinch, value);
                    iconIndex++;
                }
            }
            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.SetPosition))
            {
                if (playerObjs[1].activeSelf || playerObjs[2].activeSelf || playerObjs[3].activeSelf)
                {
                    ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.SetPosition);
                    iconIndex++;
                }
            }
            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.Behind))
            {
                // Requires pointGap above 0 and ining of 5 or more; the value doubles when the gap
                // is above 4, e.g. skill value 2 at gap 5 gives 4.
                if (pointGap > 0)
                {
                    if (ining >= 5)
                    {
                        int value = pitcher.GetSpecialSkillValue(Player.Skill.Behind);
                        if (pointGap > 4)
                        {
                            value += pitcher.GetSpecialSkillValue(Player.Skill.Behind);
                        }
                        ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.Behind, value);
                        iconIndex++;
                    }
                }
            }
            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.CloseGame))
            {
                // Holds only for a gap of -1, 0 or 1.
                if (Math.Abs(pointGap) <= 1)
                {
                    if (ining >= 5)
                    {
                        ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.CloseGame);
                        iconIndex++;
                    }
                }
            }
            if (pitcher.SpecialSkills.ContainsKey(Player.Skill.Concentrate))
            {
                if ((pitcher as Pitcher).IsRelieved && !(pitcher as Pitcher).IsIningEated)
                {
                    ShowPitcherSkillIcon(iconIndex, pitcher, Player.Skill.Concentrate);
                    iconIndex++;
                }
            }


            if (batter.SpecialSkills.ContainsKey(Player.Skill.Chance))
            {
                if (playerObjs[2].activeSelf || playerObjs[3].activeSelf)
                {
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.Chance);
                    iconIndexBat++;
                }
            }
            if (batter.SpecialSkills.ContainsKey(Player.Skill.RunsBattedIn))
            {
                if (playerObjs[1].activeSelf || playerObjs[2].activeSelf || playerObjs[3].activeSelf)
                {
                    // Adds the skill value once per occupied slot 1 to 3, e.g. value 2 with two
                    // bases occupied gives 4.
                    int value = 0;
                    for (int i = 1; i <= 3; i++)
                    {
                        if (playerObjs[i].activeSelf)
                        {
                            value += batter.GetSpecialSkillValue(Player.Skill.RunsBattedIn);
                        }
                    }
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.RunsBattedIn, value);
                    iconIndexBat++;
                }
            }
            // Mirrors the pitcher's Behind check with the sign reversed: pointGap below 0 from
            // ining 5 on, plus one more skill value below -3 and another below -6, so value 2
            // gives 2 at -2, 4 at -5 and 6 at -7.
            if (batter.SpecialSkills.ContainsKey(Player.Skill.Behind))
            {
                if (pointGap < 0)
                {
                    if (ining >= 5)
                    {
                        int value = batter.GetSpecialSkillValue(Player.Skill.Behind);
                        if (pointGap < -3)
                        {
                            value += batter.GetSpecialSkillValue(Player.Skill.Behind);
                        }
                        if (pointGap < -6)
                        {
                            value += batter.GetSpecialSkillValue(Player.Skill.Behind);
                        }
                        ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.Behind, value);
                        iconIndexBat++;
                    }
                }
            }
            if (batter.SpecialSkills.ContainsKey(Player.Skill.CloseGame))
            {
                if (Math.Abs(pointGap) <= 1)
                {
                    if (ining >= 5)
                    {
                        ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.CloseGame);
                        iconIndexBat++;
                    }
                }
            }
            if (batter.SpecialSkills.ContainsKey(Player.Skill.Concentrate))
            {
                if (!batter.IsBatterBoxed)
                {
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.Concentrate);
                    iconIndexBat++;
                }
            }
            // Reads only the last entry of battingResultList: it must be by a batter of the same
            // school and be a Hit or Ball4; an empty list shows nothing.
            if (batter.SpecialSkills.ContainsKey(Player.Skill.Succession))
            {
                if (battingResultList.Count > 0)
                {
                    if (battingResultList[battingResultList.Count - 1].Batter.SchoolBelong == batter.SchoolBelong)
                    {
                        if (battingResultList[battingResultList.Count - 1].ResultKind == BattingResult.Result.Hit || battingResultList[battingResultList.Count - 1].ResultKind == BattingResult.Result.Ball4)
                        {
                            ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.Succession);
                            iconIndexBat++;
                        }
                    }
                }
            }
            var pit = pitcher as Pitcher;

            // The threshold is strict on the condition-adjusted ball speed, so exactly 145 does
            // not qualify.
            if (batter.SpecialSkills.ContainsKey(Player.Skill.CounterSpeed))
            {
                if (pit.GetBallSpeedWithCondition() > 145)
                {
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.CounterSpeed);
                    iconIndexBat++;
                }
            }
            if (batter.SpecialSkills.ContainsKey(Player.Skill.CounterSlow))
            {
                if (pit.HasSlowBall(Pitcher.BallType.CountBall) || pit.HasSlowBall(Pitcher.BallType.FinishBall))
                {
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.CounterSlow);
                    iconIndexBat++;
                }
            }
            // ThrowHand 1 is the value SetInfo leaves unmirrored; CounterRightSide below needs
            // ThrowHand 0 plus a Side or Under arm angle.
            if (batter.SpecialSkills.ContainsKey(Player.Skill.CounterLeftArm))
            {
                if (pitcher.ThrowHand == 1)
                {
                    ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.CounterLeftArm);
                    iconIndexBat++;
                }

            }
            if (batter.SpecialSkills.ContainsKey(Player.Skill.CounterRightSide))
            {
                if (pitcher.ThrowHand == 0)
                {
                    if (pit.ArmAngleEnum == Pitcher.ArmAngle.Side || pit.ArmAngleEnum == Pitcher.ArmAngle.Under)
                    {
                        ShowBatterSkillIcon(iconIndexBat, batter, Player.Skill.CounterRightSide);
                        iconIndexBat++;
                    }

                }
            }
        }
        /// <summary>
        /// Makes the icon visible and picks the plus or minus sprite from the sign of the player's
        /// raw skill value, setting RelateSkill only in those two cases. A nonzero effect argument
        /// becomes the displayed effect, otherwise the raw skill value is used, so a computed total
        /// of 0 also falls back to the raw value.
        /// </summary>
        private void ShowPitcherSkillIcon(int iconIndex, Player player, Player.Skill skill, int effect = 0)
        {
            if (iconIndex > 4)
            {
                return;
            }
            IconPitcherStatuses[iconIndex].color = Color.white;
            if (player.GetSpecialSkillValue(skill) > 0)
            {
                IconPitcherStatuses[iconIndex].sprite = IconSourceStatusPlus;
                IconPitcherStatuses[iconIndex].GetComponent<IconStatusScript>().RelateSkill = skill;
            }
            else if (player.GetSpecialSkillValue(skill) < 0)
            {
                IconPitcherStatuses[iconIndex].sprite = IconSourceStatusMinus;
                IconPitcherStatuses[iconIndex].GetComponent<IconStatusScript>().RelateSkill = skill;
            }
            if (effect == 0)
            {
                IconPitcherStatuses[iconIndex].GetComponent<IconStatusScript>().Effect = player.GetSpecialSkillValue(skill);
            }
            else
            {
                IconPitcherStatuses[iconIndex].GetComponent<IconStatusScript>().Effect = effect;
            }
        }
        /// <summary>
        /// Same as ShowPitcherSkillIcon, on the batter icon row with the same cut-off above index
        /// 4.
        /// </summary>
        private void ShowBatterSkillIcon(int iconIndex, Player player, Player.Skill skill, int effect = 0)
        {
            if (iconIndex > 4)
            {
                return;
            }
            IconBatterStatuses[iconIndex].color = Color.white;
            if (player.GetSpecialSkillValue(skill) > 0)
            {
                IconBatterStatuses[iconIndex].sprite = IconSourceStatusPlus;
                IconBatterStatuses[iconIndex].GetComponent<IconStatusScript>().RelateSkill = skill;
            }
            else if (player.GetSpecialSkillValue(skill) < 0)
            {
                IconBatterStatuses[iconIndex].sprite = IconSourceStatusMinus;
                IconBatterStatuses[iconIndex].GetComponent<IconStatusScript>().RelateSkill = skill;
            }
            if (effect == 0)
            {
                IconBatterStatuses[iconIndex].GetComponent<IconStatusScript>().Effect = player.GetSpecialSkillValue(skill);
            }
            else
            {
                IconBatterStatuses[iconIndex].GetComponent<IconStatusScript>().Effect = effect;
            }
        }
        /// <summary>
        /// Recolors and re-flips the figure even when it is already visible, unlike the slot 4
        /// branch of SetInfo.
        /// </summary>
        public void SetDefencePlayerImageInfo(int index, Player player)
        {
            SetUniformColor(playerObjs[index], player);
            playerObjs[index].transform.localScale = new Vector3(player.ThrowHand == 1 ? 1 : -1, 1, 1);
        }

        /// <summary>
        /// Returns the player last stored on the slot's touch script; clearing a slot does not
        /// reset it, so GetRunnerActive tells whether the base is occupied.
        /// </summary>
        public Player GetRunner(int baseIndex)
        {
            return playerObjs[baseIndex].GetComponent<TouchPlayerScript>().Player;
        }

        /// <summary>
        /// Child images are looked up by the names 1stColor, 2ndColor and 3rdColor, so every figure
        /// passed in needs those children. The second and third parts take Color1, Color2 or black
        /// from the uniform's options; any other option leaves their color unchanged.
        /// </summary>
        private void SetUniformColor(GameObject imageObject, Player player)
        {
            //ユニフォームの色
            imageObject.transform.Find("1stColor").GetComponent<Image>().color = player.SchoolBelong.Uniform.ColorBase;
            //帽子の色を
            switch (player.SchoolBelong.Uniform.ColorCap)
            {
                case Uniform.ColorOption.Color1:
                    imageObject.transform.Find("2ndColor").GetComponent<Image>().color = player.SchoolBelong.Uniform.Color1;
                    break;
                case Uniform.ColorOption.Color2:
                    imageObject.transform.Find("2ndColor").GetComponent<Image>().color = player.SchoolBelong.Uniform.Color2;
                    break;
                case Uniform.ColorOption.Black:
                    imageObject.transform.Find("2ndColor").GetComponent<Image>().color = Color.black;
                    break;
            }
            switch (player.SchoolBelong.Uniform.ColorUnder)
            {
                case Uniform.ColorOption.Color1:
                    imageObject.transform.Find("3rdColor").GetComponent<Image>().color = player.SchoolBelong.Uniform.Color1;
                    break;
                case Uniform.ColorOption.Color2:
                    imageObject.transform.Find("3rdColor").GetComponent<Image>().color = player.SchoolBelong.Uniform.Color2;
                    break;
                case Uniform.ColorOption.Black:
                    imageObject.transform.Find("3rdColor").GetComponent<Image>().color = Color.black;
                    break;
            }
        }

        public void UnFocusRunner()
        {
            // Only the name plates of slots 1 to 3 are unfocused.
            for (int i = 1; i <= 3; i++)
            {
                rawPlayers[i].Unfocus();
            }
        }

        public void SetPlayerBigImageVisible(bool visible, int index)
        {
            playerObjs[index].SetActive(visible);
        }

        public void EndDefencePlay()
        {
            for (int i = 7; i < 13; i++)
            {
                playerObjs[i].SetActive(false);
            }
        }
        public void ResetRunner()
        {
            // Moves runner sprites 9 to 12 back onto bases 0 to 3 (sprite index minus 9) through
            // LocationToLocalPosition.
            for (int i = 0 + 9; i < 3 + 9 + 1; i++)
            {
                playerObjs[i].transform.localPosition = LocationToLocalPosition(GameCalculateUtil.GetBaseLocation(i - 9));
            }
        }

        /// <summary>
        /// Hides the ball and parks it on the slot 4 plate's local position, the same start point
        /// AnimatePitching uses.
        /// </summary>
        public void ResetBallToPitcher()
        {
            ballImage.gameObject.SetActive(false);
            ballImage.transform.localPosition = rawPlayers[4].transform.localPosition;
        }

        /// <summary>
        /// Tweens the ball from the slot 4 plate to the slot 5 plate over 0.5 seconds;
        /// IsEndPitching checks for the arrival.
        /// </summary>
        public void AnimatePitching()
        {
            ballImage.gameObject.SetActive(true);
            ballImage.transform.localPosition = rawPlayers[4].transform.localPosition;
            Vector2 strikeZone;
            strikeZone = rawPlayers[5].transform.localPosition;
            ballImage.transform.DOLocalMove(strikeZone, 0.5f);
        }
        /// <summary>
        /// Uses exact vector equality, so it is true only when the ball sits exactly on the slot 5
        /// plate position, such as after the pitch tween completes.
        /// </summary>
        public bool IsEndPitching()
        {
            return ballImage.transform.localPosition.Equals(rawPlayers[5].transform.localPosition);
        }

        /// <summary>
        /// A killPositionRate other than 1 stops the ball partway: it covers that fraction of the
        /// distance in the same fraction of the time, keeping the full flight's pace, e.g. rate 0.5
        /// and time 2 reach the midpoint in 1 second.
        /// </summary>
        public void AnimateBall(Vector2 endPosition, float time, float killPositionRate = 1)
        {
            ballImage.gameObject.SetActive(true);
            if (killPositionRate == 1f)
            {
                ballImage.transform.DOLocalMove(endPosition, time);
            }
            else
            {
                ballImage.transform.DOLocalMove(Vector2.Lerp(ballImage.transform.localPosition, endPosition, killPositionRate), time * killPositionRate);
            }
        }

        /// <summary>
        /// Two chained tweens: 80 percent of the distance in 70 percent of the time, then the last
        /// 20 percent in 30 percent at a linear ease, so the ball slows at the end; with time 1
        /// that is 0.7 s and then 0.3 s.
        /// </summary>
        public void AnimateGroundBall(Vector2 endPosition, float time)
        {
            ballImage.gameObject.SetActive(true);
            Sequence seq = DOTween.Sequence();
            seq.Append(ballImage.transform.DOLocalMove(Vector2.Lerp(ballImage.transform.localPosition, endPosition, 0.8f), time * 0.7f));
            seq.Append(ballImage.transform.DOLocalMove(endPosition, time * 0.3f).SetEase(Ease.Linear));
        }
        /// <summary>
        /// Rotates field coordinates by 45 degrees (x' = (x - y) cos 45, y' = (x + y) sin 45),
        /// scales by 6 and shifts y down by 305, e.g. (0, 0) maps to (0, -305) and (10, 0) to about
        /// (42.4, -262.6).
        /// </summary>
        public Vector2 LocationToLocalPosition(Vector2 ballLocation)
        {
            return new Vector2((float)(ballLocation.x * Math.Cos(Math.PI * 45 / 180) - ballLocation.y * Math.Cos(Math.PI * 45 / 180)) * 6, (float)(ballLocation.x * Math.Sin(Math.PI * 45 / 180) + ballLocation.y * Math.Cos(Math.PI * 45 / 180)) * 6 - 305);

        }


        /// <summary>
        /// Hides the slot's static figure and runs the sprite at slot plus 9 instead, colored for
        /// the player. The first leg goes to the next base, with base 3 wrapping to 0. Its duration
        /// is distance over RunSpeedWithRusty + 60, e.g. speed 60 gives 480 / 120 = 4 seconds from
        /// slot 0 and 300 / 120 = 2.5 seconds otherwise.
        /// </summary>
        public void AnimateRunner(int baseIndex, Player player, int targetBase, bool isSteal)
        {
            playerObjs[baseIndex].SetActive(false);
            int inGameIndex = baseIndex + 9;
            SetUniformColor(playerObjs[inGameIndex], player);
            Sequence seq = DOTween.Sequence();
            Vector2 bLocation;
            var b = baseIndex == 3 ? 0 : baseIndex + 1;
            bLocation = LocationToLocalPosition(GameCalculateUtil.GetBaseLocation(b));
            Vector2 aLocation;
            if (baseIndex == 0)
            {
                // From slot 0 the start point is moved 5 field units along x for BatHand 0, or
                // along y otherwise, before conversion.
                Vector2 offset = player.BatHand == 0 ? new Vector2(-5, 0) : new Vector2(0, -5);
                aLocation = LocationToLocalPosition(GameCalculateUtil.GetBaseLocation(baseIndex) + offset);
            }
            else
            {
                aLocation = LocationToLocalPosition(GameCalculateUtil.GetBaseLocation(baseIndex));
            }
            playerObjs[inGameIndex].transform.localPosition = aLocation;
            playerObjs[inGameIndex].SetActive(true);

            // A steal toward base 0 only places the sprite at its start and appends no movement.
            if (targetBase == 0 && isSteal)
            {
                return;
            }
            var ease = Ease.OutQuad;
            float moveDistance = baseIndex == 0 ? 48 * 10 : 30 * 10;
            seq.Append(playerObjs[inGameIndex].transform.DOLocalMove(bLocation, moveDistance / (player.RunSpeedWithRusty + 60f)).SetEase(ease));

            // Further legs of 200 / (speed + 60) seconds are appended while targetBase is beyond
            // the current base, and reaching base 0 ends the loop; e.g. from slot 1 to target 3,
            // the first leg reaches base 2 and one more reaches base 3.
            while (targetBase > b && b != 0)
            {
                b = b == 3 ? 0 : b + 1;
                var a = LocationToLocalPosition(GameCalculateUtil.GetBaseLocation(b));
                ease = targetBase > b ? Ease.InSine : Ease.OutQuad;
                seq.Append(playerObjs[inGameIndex].transform.DOLocalMove(a, 20 * 10 / (player.RunSpeedWithRusty + 60f)).SetEase(Ease.InOutQuad));
            }
        }

        /// <summary>
        /// The target is endPosition scaled as a vector by moveRate, not a fraction of the path
        /// from startPosition: (100, 50) with 0.5 gives (50, 25).
        /// </summary>
        public void AnimateCatchPlayer(Vector2 startPosition, Vector2 endPosition, float time, Player player, float moveRate = 1f)
        {
            SetDefencePlayerImageInfo(CATCH_PLAYER_INDEX, player);
            playerObjs[CATCH_PLAYER_INDEX].transform.localPosition = startPosition;
            playerObjs[CATCH_PLAYER_INDEX].SetActive(true);
            playerObjs[CATCH_PLAYER_INDEX].transform.DOLocalMove(endPosition * moveRate, time);
        }

        /// <summary>
        /// Moves slot 8 to half of endPosition, measured from the local origin.
        /// </summary>
        public void AnimateUnCatchPlayer(Vector2 startPosition, Vector2 endPosition, float time, Player player)
        {
            SetDefencePlayerImageInfo(UNCATCH_PLAYER_INDEX, player);
            playerObjs[UNCATCH_PLAYER_INDEX].transform.localPosition = startPosition;
            playerObjs[UNCATCH_PLAYER_INDEX].SetActive(true);
            playerObjs[UNCATCH_PLAYER_INDEX].transform.DOLocalMove(endPosition / 2, time);
        }

        /// <summary>
        /// Both relay overloads reuse slot 8, the same figure as AnimateUnCatchPlayer; this one
        /// first jumps it to startPosition.
        /// </summary>
        public void AnimateRelayPlayer(Vector2 startPosition, Vector2 endPosition, float time, Player player)
        {
            SetDefencePlayerImageInfo(UNCATCH_PLAYER_INDEX, player);
            playerObjs[UNCATCH_PLAYER_INDEX].transform.localPosition = startPosition;
            playerObjs[UNCATCH_PLAYER_INDEX].SetActive(true);
            playerObjs[UNCATCH_PLAYER_INDEX].transform.DOLocalMove(endPosition, time);
        }

        /// <summary>
        /// Continues from wherever the slot 8 figure currently stands.
        /// </summary>
        public void AnimateRelayPlayer(Vector2 endPosition, float time, Player player)
        {
            SetDefencePlayerImageInfo(UNCATCH_PLAYER_INDEX, player);
            playerObjs[UNCATCH_PLAYER_INDEX].SetActive(true);
            playerObjs[UNCATCH_PLAYER_INDEX].transform.DOLocalMove(endPosition, time);
        }
    }
}
