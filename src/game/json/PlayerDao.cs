/*
 * Saves player lists as comma-separated text under Unity's streaming assets folder, and rebuilds
 * the lists from that text. The Create* methods turn a list into one text per file (players,
 * pitches, skills, training, records), and every row starts with the player id. The Load* methods
 * split those rows and attach the side tables to players by id. A Tmp folder holds the working
 * set, and Save/ plus a slot name holds saved slots; some loads also copy slot files back into
 * Tmp. The column order in CreateSaveData must stay matched to the indexes read in
 * LoadPlayersCommon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

#pragma warning disable 618
/// <summary>
/// Keeps no state of its own; every method rebuilds its paths from Application.streamingAssetsPath,
/// so any instance reads and writes the same files.
/// </summary>
public class PlayerDao
{
    //プレイヤーデータをCSVファイルへ保存
    public void SavePlayers(string savePath, List<Player> players)
    {
        // Creates the slot folder first because File.WriteAllText does not create missing folders.
        // Each of the five files below then replaces its whole previous content, so the slot holds
        // only the players in this list.
        if (!System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/Save/"+savePath))
        {
            System.IO.Directory.CreateDirectory(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath);
        }

        // Player.csv, SpecialBall.csv and SpecialSkill.csv use the same names as in Tmp, which
        // lets LoadPlayers(savePath, ...) read a slot through the same LoadPlayersCommon code as
        // the Tmp files.
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath+"/Player.csv", CreateSaveData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath+ "/SpecialBall.csv", CreateSpecialBallData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath+ "/SpecialSkill.csv", CreateSpecialSkillData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath+ "/Training.csv", CreateTrainingData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath+ "/PlayerRecord.csv", CreatePlayerRecordData(players));
    }
    
    /// <summary>
    /// Copies the Tmp player, pitch and skill files into the slot under Other* names, overwriting
    /// earlier copies. File.Copy does not create folders, so the slot folder must already exist, as
    /// it does after SavePlayers. A missing Tmp source file makes File.Copy throw.
    /// </summary>
    public void SaveOtherPlayers(string savePath)
    {
        string sourcePath = UnityEngine.Application.streamingAssetsPath + "/Tmp/Player.csv";
        string destinationPath = UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherPlayer.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
        
        sourcePath = UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialBall.csv";
        destinationPath = UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherSpecialBall.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
        
        sourcePath = UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialSkill.csv";
        destinationPath = UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherSpecialSkill.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
    }

    /// <summary>
    /// Reverses SaveOtherPlayers: the slot's Other* files replace the Tmp player, pitch and skill
    /// files. Afterwards LoadPlayers(School) and LoadAllOtherPlayers read what SaveOtherPlayers
    /// copied.
    /// </summary>
    public void LoadOtherPlayers(string savePath)
    {
        string sourcePath =UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherPlayer.csv";
        string destinationPath = UnityEngine.Application.streamingAssetsPath + "/Tmp/Player.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
        
        sourcePath = UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherSpecialBall.csv";
        destinationPath = UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialBall.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
        
        sourcePath =  UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/OtherSpecialSkill.csv";
        destinationPath= UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialSkill.csv";
        System.IO.File.Copy(sourcePath, destinationPath, true);
    }
    
    public List<Player> LoadTmpMyAllPlayers()
    {
        var players = new List<Player>();
        string path =  UnityEngine.Application.streamingAssetsPath + "/Tmp/";
        // Reads every row of Tmp/AllMyPlayer.csv with isAll true, so there is no copy and no year
        // filter, but rows are still filtered by the id of GameData.GetMySchool() when that is not
        // null. Because isAll and isMySchool are both true, pitches, skills and training stay
        // empty and only records from Tmp/PlayerRecord.csv are attached.
        return LoadPlayersCommon(path, GameData.GetMySchool(),true, GameData.NowYear, true,"AllMyPlayer.csv");
    }
    
    
    public Dictionary<int, PlayerRecord> LoadTmpMyAllPlayerRecords(List<Player> players)
    {
        string path =  UnityEngine.Application.streamingAssetsPath + "/Tmp";
        // Reads Tmp/PlayerRecord.csv into a map from player id to record; an absent file gives an
        // empty map.
        return LoadPlayerRecord(path);
    }
    
    /// <summary>
    /// Writes the file that LoadTmpMyAllPlayers reads. AllMyPlayer.csv is always replaced with the
    /// full list, but PlayerRecord.csv is replaced only when saveRecord is true, so by default the
    /// Tmp record file keeps whatever was last written or copied there.
    /// </summary>
    public void SaveTmpMyAllPlayers(List<Player> players,bool saveRecord=false)
    {
        System.IO.File.WriteAllText( UnityEngine.Application.streamingAssetsPath + "/Tmp/AllMyPlayer.csv", CreateSaveData(players));
        if (saveRecord)
        {
            System.IO.File.WriteAllText( UnityEngine.Application.streamingAssetsPath + "/Tmp/PlayerRecord.csv", CreatePlayerRecordData(players));    
        }
    }
    
    
    //プレイヤーデータをCSVファイルへ保存
    public void SaveTmpPlayersTask(List<Player> players,bool saveSpecialSkill=true)
    {
        // Runs SaveTmpPlayers on a thread-pool thread and returns at once. The task is not kept,
        // so the caller gets no signal when the files are complete, and the list is read on that
        // thread after this method has returned.
        var task = Task.Run(() => {
            SaveTmpPlayers(players,saveSpecialSkill);
        });
    }
    
    //プレイヤーデータをCSVファイルへ保存
    public void SaveTmpPlayers(List<Player> players,bool saveSpecialSkill=true)
    {
        // Creates Tmp if needed. Player.csv and SpecialBall.csv are always rewritten, while
        // SpecialSkill.csv keeps its old content when saveSpecialSkill is false.
        if (!System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/Tmp"))
        {
            System.IO.Directory.CreateDirectory(UnityEngine.Application.streamingAssetsPath + "/Tmp");
        }
         
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/Player.csv", CreateSaveData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialBall.csv", CreateSpecialBallData(players));
        if(saveSpecialSkill)System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialSkill.csv", CreateSpecialSkillData(players));
    }
    
    //プレイヤーデータをCSVファイルへ保存
    public void SaveUpdateTmpPlayers(List<Player> players,List<Player> oldAllPlayers)
    {
        if (!System.IO.Directory.Exists(UnityEngine.Application.streamingAssetsPath + "/Tmp"))
        {
            System.IO.Directory.CreateDirectory(UnityEngine.Application.streamingAssetsPath + "/Tmp");
        }
        // PlayerManager.UpdatePlayers runs before any file is written, so the three files reflect
        // the players list as it stands after that call.
        PlayerManager.UpdatePlayers(players,oldAllPlayers);
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/Player.csv", CreateSaveData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialBall.csv", CreateSpecialBallData(players));
        System.IO.File.WriteAllText(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialSkill.csv", CreateSpecialSkillData(players));
    }
    
    //プレイヤーデータを追記する
    public void SaveAddTmpPlayers(List<Player> players)
    {
        // Each StreamWriter opens in append mode (the true argument) and creates the file if it is
        // missing, so new rows follow the existing ones. Rows already present for the same ids are
        // not replaced, and the training and record files are not touched.
        var playerWriter = new System.IO.StreamWriter(UnityEngine.Application.streamingAssetsPath + "/Tmp/Player.csv", true);
        playerWriter.Write(CreateSaveData(players));
        playerWriter.Close();
        
        var specialBallWriter = new System.IO.StreamWriter(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialBall.csv", true);
        specialBallWriter.Write( CreateSpecialBallData(players));
        specialBallWriter.Close();
       
        var specialSkillWriter =new System.IO.StreamWriter(UnityEngine.Application.streamingAssetsPath + "/Tmp/SpecialSkill.csv", true);
        specialSkillWriter.Write( CreateSpecialSkillData(players));
        specialSkillWriter.Close();
    }

    //育成データ
    public string CreateTrainingData(List<Player> players)
    {
        // Emits one row per training entry as id,key,value with no header. For example, player 12
        // with TrainingDic {3: 40, 5: 10} gives 12,3,40 and 12,5,10, and a player with an empty
        // dictionary adds no row. LoadTrainingDic groups these rows back by id.
        StringBuilder sb = new StringBuilder();
        foreach (Player player in players)
        {
            foreach (int key in player.TrainingDic.Keys)
            {
                sb.Append(player.Id).Append(",");
                sb.Append(key).Append(",");
                sb.Append(player.TrainingDic[key]).Append(System.Environment.NewLine);
            }
        }

        return sb.ToString();
    }

    //練習成績
    private string CreatePlayerRecordData(List<Player> players)
    {
        // Each player gets a row of 27 values, each followed by a comma. Every line therefore ends
        // in a comma and splits into 28 parts with an empty last part; LoadPlayerRecord reads
        // index 0 as the id and indexes 1 to 26 as the fields below.
        StringBuilder sb = new StringBuilder();
        foreach (Player player in players)
        {
            sb.Append(player.Id).Append(",");
            sb.Append(player.PlayerRecord.BatterBox).Append(",");
            sb.Append(player.PlayerRecord.CountBat).Append(",");
            sb.Append(player.PlayerRecord.Count4Ball).Append(",");
            sb.Append(player.PlayerRecord.CountHit).Append(",");
            sb.Append(player.PlayerRecord.CountRuida).Append(",");
            sb.Append(player.PlayerRecord.CountHomeRunTotal).Append(",");
            sb.Append(player.PlayerRecord.CountStrikeOut).Append(",");
            sb.Append(player.PlayerRecord.ThrowIning).Append(",");
            sb.Append(player.PlayerRecord.CountGetStrike).Append(",");
            sb.Append(player.PlayerRecord.CountGiveWalk).Append(",");
            sb.Append(player.PlayerRecord.LoosePoint).Append(",");
            sb.Append(player.PlayerRecord.EarnedRun).Append(",");
            sb.Append(player.PlayerRecord.Rbi).Append(",");
            sb.Append(player.PlayerRecord.CountSteal).Append(",");
            sb.Append(player.PlayerRecord.CountSacrifice).Append(",");
            sb.Append(player.PlayerRecord.CountError).Append(",");
            sb.Append(player.PlayerRecord.CountPitch).Append(",");
            sb.Append(player.PlayerRecord.CountHitted).Append(",");
            sb.Append(player.PlayerRecord.CountWildPitch).Append(",");
            sb.Append(player.PlayerRecord.ThrowBatter).Append(",");
            // These two enum values are appended through ToString, so they are stored by name
            // rather than number. That is why LoadPlayerRecord reads columns 21 and 22 with
            // Enum.TryParse instead of Enum.ToObject.
            sb.Append(player.PlayerRecord.FuturePathBaseEnum).Append(",");
            sb.Append(player.PlayerRecord.FuturePathEnum).Append(",");
            sb.Append(player.PlayerRecord.DraftRank).Append(",");
            sb.Append(player.PlayerRecord.ScoutPointBat).Append(",");
            sb.Append(player.PlayerRecord.ScoutPointPitch).Append(",");
            sb.Append(player.PlayerRecord.ScoutPointStartedYear).Append(",");
            sb.Append(System.Environment.NewLine);
        }

        return sb.ToString();
    }

    //変化球
    public string CreateSpecialBallData(List<Player> players)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Player player in players)
        {
            // Each player is treated as a Pitcher; LoadPlayersCommon builds every player as a
            // Pitcher, so lists loaded by this class satisfy the cast.
            var pitcher = player as Pitcher;
            foreach (SpecialBall specialBall in pitcher.SpecialBallList.Keys)
            {
                sb.Append(pitcher.Id).Append(",");
                // Every SpecialBallList entry becomes one row id,number,value. For an enum backed
                // by int, GetHashCode returns its numeric value, and LoadSpecialBalls uses that
                // number to look the ball up in GameData.GetAllSpecialBalls().
                sb.Append(specialBall.SpecialBallEnum.GetHashCode()).Append(",");
                sb.Append(pitcher.SpecialBallList[specialBall]).Append(System.Environment.NewLine);
            }
        }
        return sb.ToString();
    }

    //特殊スキル
    public string CreateSpecialSkillData(List<Player> players)
    {
        StringBuilder sb = new StringBuilder();
        foreach (Player player in players)
        {
            foreach (Player.Skill skill in player.SpecialSkills.Keys)
            {
                sb.Append(player.Id).Append(",");
                // Uses the same id,number,value layout as the pitch file; LoadSpecialSkills turns
                // the stored number back into the skill enum with Enum.ToObject.
                sb.Append(skill.GetHashCode()).Append(",");
                sb.Append(player.SpecialSkills[skill]).Append(System.Environment.NewLine);
            }
        }

        return sb.ToString();
    }

    //セーブデータ
    public string CreateSaveData(List<Player> players)
    {
        // Writes one row per player. LoadPlayersCommon reads each value by its position: Id is
        // column 0, the school id is column 3, EnterYear is column 38 and Rusty is column 66.
        // Inserting a value in the middle would shift every later index and break reading of
        // existing files.
        StringBuilder sb = new StringBuilder();

        foreach (Player player in players)
        {
            sb.Append(player.Id).Append(",");
            sb.Append(player.NameFirst).Append(",");
            sb.Append(player.NameLast).Append(",");
            // Only the school id is written; on reading, the School object comes from the caller
            // or is rebuilt holding just this id.
            sb.Append(player.SchoolBelong.Id).Append(",");
            sb.Append(player.Character).Append(",");
            sb.Append(player.Humanity).Append(",");
            sb.Append(player.Height).Append(",");
            sb.Append(player.Width).Append(",");
            sb.Append(player.ThrowHand).Append(",");
            sb.Append(player.BatHand).Append(",");
            // Enum values in this row are written as numbers through GetHashCode, which matches
            // the Enum.ToObject and int.Parse pair used when reading.
            sb.Append(player.GetBatterType().GetHashCode()).Append(",");
            sb.Append(player.ThrowPow).Append(",");
            sb.Append(player.Strength).Append(",");
            sb.Append(player.RunSpeed).Append(",");
            sb.Append(player.Toughness).Append(",");
            sb.Append(player.SenceBatting).Append(",");
            sb.Append(player.SenceDefence).Append(",");
            sb.Append(player.SencePitch).Append(",");
            sb.Append(player.SenceRun).Append(",");
            sb.Append(player.SkillPitchDefence).Append(",");
            sb.Append(player.SkillCacth).Append(",");
            sb.Append(player.Skill1B).Append(",");
            sb.Append(player.Skill2B).Append(",");
            sb.Append(player.Skill3B).Append(",");
            sb.Append(player.SkillSS).Append(",");
            sb.Append(player.SkillInField).Append(",");
            sb.Append(player.SkillOutField).Append(",");
            sb.Append(player.SkillBat).Append(",");
            sb.Append(player.SkillBant).Append(",");
            sb.Append(player.SkillRun).Append(",");
            sb.Append(player.SkillLongHit).Append(",");

            // The Pitcher values start here at columns 31 to 34 and are interleaved with further
            // Player values after that. Because of the cast, every player in the list is expected
            // to be a Pitcher.
            var pitcher = player as Pitcher;
            sb.Append(pitcher.ArmAngleEnum.GetHashCode()).Append(",");
            sb.Append(pitcher.SkillPitching).Append(",");
            sb.Append(pitcher.SkillPickOff).Append(",");
            sb.Append(pitcher.Lead).Append(",");
            sb.Append(player.TrainingPosition).Append(",");
            sb.Append(player.NowPosition).Append(",");
            sb.Append(player.NowOrder).Append(",");
            sb.Append(player.EnterYear).Append(",");
            sb.Append(player.Condition).Append(",");
            sb.Append(player.Motivation).Append(",");
            sb.Append(pitcher.NowEnergy).Append(",");
            sb.Append(pitcher.ArmAngleEffectOver).Append(",");
            sb.Append(pitcher.ArmAngleEffect3Quarter).Append(",");
            sb.Append(pitcher.ArmAngleEffectSide).Append(",");
            sb.Append(pitcher.ArmAngleEffectUnder).Append(",");
            sb.Append(pitcher.InjurySpan).Append(",");
            // Flags are written as 1 or 0. The reader sets column 47 when its number is above 0,
            // but sets columns 48 and 67 only when the text is exactly 1.
            if (pitcher.IsInSlump) sb.Append("1,"); else sb.Append("0,");
            if (pitcher.IsYips) sb.Append("1,"); else sb.Append("0,");
            sb.Append(pitcher.GrowingCategory).Append(",");
            sb.Append(pitcher.GrowingStartTurn).Append(",");
            sb.Append(pitcher.ChallangingArmAngleId).Append(",");
            sb.Append(pitcher.ChallangingBatterType.GetHashCode()).Append(",");
            sb.Append(pitcher.CaptainInt).Append(",");
            sb.Append(player.ThrowPowLimit).Append(",");
            sb.Append(player.StrengthLimit).Append(",");
            sb.Append(player.RunSpeedLimit).Append(",");
            sb.Append(player.ToughnessLimit).Append(",");
            sb.Append(player.FacePatternOutline).Append(",");
            sb.Append(player.FacePatternEyebrow).Append(",");
            sb.Append(player.FacePatternEye).Append(",");
            sb.Append(player.FacePatternNose).Append(",");
            sb.Append(player.FacePatternMouth).Append(",");
            sb.Append(player.LegPow).Append(",");
            sb.Append(player.Wisdom).Append(",");
            sb.Append(player.FacePatternSkin).Append(",");
            sb.Append(player.Rusty).Append(",");
            if (pitcher.IsSabotage) sb.Append("1,"); else sb.Append("0,");
            sb.Append(pitcher.ChallangingBatHand).Append(",");
            sb.Append(pitcher.ConditionVelocity).Append(",");
            sb.Append(pitcher.Idea).Append(",");
            sb.Append(pitcher.ChallangingArmAngleTurn).Append(",");
            
            // Six padding zeros fill columns 72 to 77, so each row splits into 78 parts; the
            // reader checks lengths only up to index 71 and never reads these.
            sb.Append("0,0,0,0,0,0");
            sb.Append(System.Environment.NewLine);
            
            
        }

        return sb.ToString();
    }

    //指定した学校の選手をPlayer.csvから読み込み
    public List<Player> LoadPlayers(School school)
    {
        string path =  UnityEngine.Application.streamingAssetsPath + "/Tmp/";
        // Reads Tmp/Player.csv with isMySchool false. Rows are filtered by this school's id and by
        // GameData.NowYear, and pitches and skills are attached but training and records are not.
        // Nothing is copied into AllMyPlayer.csv.
        return LoadPlayersCommon(path,  school, false, GameData.NowYear);
    }
    
    public List<Player> LoadAllOtherPlayers()
    {
        string path =  UnityEngine.Application.streamingAssetsPath + "/Tmp/";
        // A null school keeps rows of every school, and isAll skips the year filter, so every row
        // of Tmp/Player.csv is returned. Each player gets a new School carrying only its id, plus
        // its pitches and skills.
        return LoadPlayersCommon(path,  null, false, GameData.NowYear,true);
    }
    
    public List<Player> LoadPlayers(string savePath,School school,int year = 1, bool isAll = false)
    {
        //isAll（全ての学校から読み込み（ドラフト用））
        string path =  UnityEngine.Application.streamingAssetsPath + "/Save/" + savePath + "/";
        // With isAll false this is the full own-school load from a slot: the slot's Player.csv and
        // PlayerRecord.csv are first copied to Tmp, then rows are filtered by school and year, and
        // pitches, skills, training and records are attached. With isAll true the copy and year
        // filter are skipped and only records are attached; a non-null school still filters rows.
        return LoadPlayersCommon(path, school, true, year, isAll);
    }

    public List<Player> LoadPlayersCommon(string path, School school, bool isMySchool = true, int year=1, bool isAll = false, string playerFileName = "Player.csv")
    {
        // The copy runs before reading so that Tmp/AllMyPlayer.csv and Tmp/PlayerRecord.csv mirror
        // the slot just loaded. Both source files must exist, or File.Copy throws before any
        // player is read.
        if (!isAll && isMySchool)
        {
            string sourcePath = path + "/Player.csv";
            string destinationPath = UnityEngine.Application.streamingAssetsPath+"/Tmp/AllMyPlayer.csv";
            System.IO.File.Copy(sourcePath, destinationPath, true);
            
            sourcePath = path + "/PlayerRecord.csv";
            destinationPath = UnityEngine.Application.streamingAssetsPath+"/Tmp/PlayerRecord.csv";
            System.IO.File.Copy(sourcePath, destinationPath, true);
            
        }
        
        
        
        var players = new List<Player>();
      
        // The file name is appended directly, so every caller passes a path ending in a slash.
        // Each kept row needs at least columns 0 to 62, and int.Parse throws on any non-numeric
        // value in those required columns.
        var lines = System.IO.File.ReadAllLines( path +  playerFileName);
        foreach (string line in lines)
        {
            var data = line.Split(',');

            // Column 3 is the school id; a null school keeps every row.
            if (school == null || school.Id == int.Parse(data[3]))
            {
                // Every player is built as a Pitcher whatever the row holds, which is what lets
                // CreateSaveData and CreateSpecialBallData cast back later.
                var player = new Pitcher();
                // EnterYear is parsed before everything else because IsStudent(year) needs it to
                // decide whether the row is kept; isAll bypasses that check.
                player.EnterYear = int.Parse(data[38]);
                //指定した年に入学していないプレイヤーは弾く(isAllの時は何も無視して全部読み込み)
                if (player.IsStudent(year) || isAll)
                {
                    player.Id = int.Parse(data[0]);
                    player.NameFirst = data[1];
                    player.NameLast = data[2];
                    // A given school object is shared by all loaded players. Otherwise each player
                    // gets its own School holding only the id, and the rest of that School stays
                    // at its defaults.
                    if (school != null)
                    {
                        player.SchoolBelong = school;    
                    }
                    else
                    {
                        School school2 = new School();
                        school2.Id = int.Parse(data[3]);
                        player.SchoolBelong = school2;
                    }
                   
                    player.Character = int.Parse(data[4]);
                    player.Humanity = int.Parse(data[5]);
                    player.Height = int.Parse(data[6]);
                    player.Width = int.Parse(data[7]);
                    player.ThrowHand =int.Parse(data[8]);
                    player.BatHand =int.Parse(data[9]);
                    player.SetBatterType((Player.BatterType)System.Enum.ToObject(typeof(Player.BatterType), int.Parse(data[10])));
                        
                    player.ThrowPow = int.Parse(data[11]);
                    player.Strength = int.Parse(data[12]);
                    player.RunSpeed = int.Parse(data[13]);
                    player.Toughness = int.Parse(data[14]);

                    player.SenceBatting = int.Parse(data[15]);
                    player.SenceDefence = int.Parse(data[16]);
                    player.SencePitch = int.Parse(data[17]);
                    player.SenceRun = int.Parse(data[18]);

                    player.SkillPitchDefence = int.Parse(data[19]);
                    player.SkillCacth = int.Parse(data[20]);
                    player.Skill1B = int.Parse(data[21]);
                    player.Skill2B = int.Parse(data[22]);
                    player.Skill3B = int.Parse(data[23]);
                    player.SkillSS = int.Parse(data[24]);
                    player.SkillInField = int.Parse(data[25]);
                    player.SkillOutField = int.Parse(data[26]);
                    player.SkillBat = int.Parse(data[27]);
                    player.SkillBant = int.Parse(data[28]);
                    player.SkillRun = int.Parse(data[29]);
                    player.SkillLongHit = int.Parse(data[30]);
                    player.ArmAngleEnum = (Pitcher.ArmAngle)System.Enum.ToObject(typeof(Pitcher.ArmAngle), int.Parse(data[31]));
                    player.SkillPitching = int.Parse(data[32]);
                    player.SkillPickOff =int.Parse(data[33]);
                    int lead = 0;
                    // Only Lead uses TryParse, so a blank or non-numeric column 34 gives 0 instead
                    // of an exception.
                    int.TryParse(data[34],out lead);
                    player.Lead = lead;

                    player.TrainingPosition =int.Parse(data[35]);
                    player.NowPosition =int.Parse(data[36]);
                    player.NowOrder = int.Parse(data[37]);
                    player.Condition=int.Parse(data[39]);
                    player.Motivation=int.Parse(data[40]);
                    player.NowEnergy=int.Parse(data[41]);
                    player.ArmAngleEffectOver =int.Parse(data[42]);
                    player.ArmAngleEffect3Quarter =int.Parse(data[43]);
                    player.ArmAngleEffectSide =int.Parse(data[44]);
                    player.ArmAngleEffectUnder =int.Parse(data[45]);
                    player.InjurySpan =int.Parse(data[46]);
                        
                    // IsInjury is not stored in the file; it is derived from InjurySpan, so any
                    // span above 0 marks the player injured.
                    if (player.InjurySpan > 0)
                    {
                        player.IsInjury=true;
                    }
                    // Any value above 0 sets the slump flag; 0 or below leaves it at its default.
                    if (int.Parse(data[47]) > 0)
                    {
                        player.IsInSlump=true;
                    }
                    if (data[48] == "1")
                    {
                        player.IsYips=true;
                    }
                    player.GrowingCategory=int.Parse(data[49]);
                    player.GrowingStartTurn=int.Parse(data[50]);
                    player.ChallangingArmAngleId =int.Parse(data[51]);
                    player.ChallangingBatterType=(Player.BatterType)System.Enum.ToObject(typeof(Player.BatterType), int.Parse(data[52]));
                    player.CaptainInt =int.Parse(data[53]);
                    player.ThrowPowLimit = int.Parse(data[54]);
                    player.StrengthLimit = int.Parse(data[55]);
                    player.RunSpeedLimit = int.Parse(data[56]);
                    player.ToughnessLimit = int.Parse(data[57]);

                    player.FacePatternOutline = int.Parse(data[58]);
                    player.FacePatternEyebrow = int.Parse(data[59]);
                    player.FacePatternEye = int.Parse(data[60]);
                    player.FacePatternNose = int.Parse(data[61]);
                    player.FacePatternMouth = int.Parse(data[62]);

                    // Rows with 67 parts or fewer skip columns 63 to 66, leaving LegPow, Wisdom,
                    // FacePatternSkin and Rusty at their defaults. Each later block uses the same
                    // length-guard pattern.
                    if (data.Length > 66)
                    {
                        player.LegPow = int.Parse(data[63]);
                        player.Wisdom = int.Parse(data[64]);
                        player.FacePatternSkin = int.Parse(data[65]);
                        player.Rusty = int.Parse(data[66]);
                    }

                    // Needs at least 69 parts for columns 67 and 68; IsSabotage is set only when
                    // the text is exactly 1.
                    if (data.Length > 68)
                    {
                        if (data[67] == "1")
                        {
                            player.IsSabotage=true;
                        }
                        player.ChallangingBatHand = int.Parse(data[68]);
                    }

                    // ConditionVelocity is read only when column 69 exists and is not blank;
                    // otherwise it keeps its default.
                    if (data.Length > 69 && data[69].Length > 0)
                    {
                        player.ConditionVelocity = int.Parse(data[69]);
                    }
                    // A missing, blank or 0 Idea is replaced by a random value, so a stored 0 is
                    // never kept. Each int Random.Range(0,5) returns 0 to 4, so the sum plus 1
                    // lies in 1 to 9; for example, 2 and 3 give 6.
                    if (data.Length > 70 && data[70].Length > 0 && data[70] != "0")
                    {
                        player.Idea = int.Parse(data[70]);
                    }
                    else
                    {
                        player.Idea = UnityEngine.Random.Range(0,5) + UnityEngine.Random.Range(0,5)+1;
                    }

                    // A missing or blank column 71 explicitly sets ChallangingArmAngleTurn to 0.
                    if (data.Length > 71 && data[71].Length > 0)
                    {
                        player.ChallangingArmAngleTurn = int.Parse(data[71]);
                    }
                    else
                    {
                        player.ChallangingArmAngleTurn = 0;
                    }

                    // Empty collections are set before the side tables are read, so players
                    // without rows in those files still have non-null dictionaries.
                    player.SpecialBallList = new Dictionary<SpecialBall, int>();
                    player.SpecialSkills = new Dictionary<Player.Skill, int>();
                    player.TrainingDic = new Dictionary<int, int>();
                    players.Add(player);
                }
            }
        }
        // Pitches and skills are attached unless isAll and isMySchool are both true, as in
        // LoadTmpMyAllPlayers, where they stay empty. LoadSpecialBalls and LoadSpecialSkills have
        // no existence check, so both files must be present under path.
        if (!isAll || !isMySchool)
        {
            var specialBalls = LoadSpecialBalls(path);
            var skills = LoadSpecialSkills(path);
            foreach (Player player in players)
            {
                // Only ids of kept players are looked up; rows in the side files for filtered-out
                // ids are left unused.
                if (specialBalls.ContainsKey(player.Id))
                {
                    ((Pitcher) player).SpecialBallList = specialBalls[player.Id];
                }

                if (skills.ContainsKey(player.Id))
                {
                    player.SpecialSkills=skills[player.Id];
                }
            }
            //自分以外の学校の選手は育成の情報は使わない
            if (isMySchool)
            {
                // Training is attached only when isMySchool is true and isAll is false, because
                // this block sits inside the enclosing condition.
                var trainingDics = LoadTrainingDic(path);
                foreach (Player player in players)
                {
                    if (trainingDics.ContainsKey(player.Id))
                    {
                        player.TrainingDic = trainingDics[player.Id];
                    }
                }
            }
        }
        
        //自分の学校の選手のみ記録を読み込む
        if (isMySchool)
        {
            // Records are attached on every isMySchool call, including the isAll case. A missing
            // PlayerRecord.csv gives an empty map, and players then keep the PlayerRecord they
            // were constructed with.
            var playerRecords = LoadPlayerRecord(path);
            foreach (Player player in players)
            {
                if (playerRecords.ContainsKey(player.Id))
                {
                    player.PlayerRecord = playerRecords[player.Id];
                }
            }
        }

        return players;
    }

    // 育成
    public Dictionary<int, Dictionary<int, int>> LoadTrainingDic(string path)
    {
        var trainingDic = new Dictionary<int, Dictionary<int, int>>();
        string fileName = path + "/Training.csv";
        // This method returns an empty map when Training.csv is absent, unlike the pitch and skill
        // loaders, so a slot without training data still loads.
        if (!System.IO.File.Exists(fileName))
        {
            return trainingDic;
        }
        var lines = System.IO.File.ReadAllLines(fileName);
        foreach (string line in lines)
        {
            var data = line.Split(',');
            int key = int.Parse(data[0]);
            // Rows are grouped by id; for example, 12,3,40 and 12,5,10 give {12: {3: 40, 5: 10}}.
            // A second row with the same id and key makes Dictionary.Add throw.
            if (trainingDic.ContainsKey(key))
            {
                int key2 = int.Parse(data[1]);
                trainingDic[key].Add(key2  , int.Parse(data[2]));
            }
            else
            {
                int key2 = int.Parse(data[1]);
                Dictionary<int, int> dic = new Dictionary<int, int>();
                dic.Add(key2, int.Parse(data[2]));
                trainingDic.Add(key, dic);
            }
        }

        return trainingDic;
    }


    //変化球
    private Dictionary<int, Dictionary<SpecialBall, int>> LoadSpecialBalls(string path)
    {
        var specialBalls = new Dictionary<int, Dictionary<SpecialBall, int>>();
        string fileName = path + "/SpecialBall.csv";
        // ReadAllLines throws when SpecialBall.csv is missing, because there is no existence check
        // here.
        var lines = System.IO.File.ReadAllLines(fileName);
        foreach (string line in lines)
        {
            var data = line.Split(',');
            int key = int.Parse(data[0]);
            // The number in column 1 is the lookup key into GameData.GetAllSpecialBalls(), and the
            // SpecialBall it returns becomes the inner dictionary key; a repeated ball for the
            // same id makes Add throw.
            var specialBall = GameData.GetAllSpecialBalls()[int.Parse(data[1])];
            if (specialBalls.ContainsKey(key))
            {
                specialBalls[key].Add(specialBall, int.Parse(data[2]));
            }
            else
            {
                Dictionary<SpecialBall, int> dic = new Dictionary<SpecialBall, int>();
                dic.Add(specialBall, int.Parse(data[2]));
                specialBalls.Add(key, dic);
            }
        }

        return specialBalls;
    }

    //スペシャルスキル
    private Dictionary<int, Dictionary<Player.Skill, int>> LoadSpecialSkills(string path)
    {
        var specialSkills = new Dictionary<int, Dictionary<Player.Skill, int>>();
        string fileName = path + "/SpecialSkill.csv";
        var lines = System.IO.File.ReadAllLines(fileName);
        foreach (string line in lines)
        {
            var data = line.Split(',');
            int key = int.Parse(data[0]);
            // Enum.ToObject converts the stored number back without checking it, so a number that
            // names no member still produces a value.
            var Skill = (Player.Skill) System.Enum.ToObject(typeof(Player.Skill), int.Parse(data[1]));

            if (specialSkills.ContainsKey(key))
            {
                specialSkills[key].Add(Skill, int.Parse(data[2]));
            }
            else
            {
                Dictionary<Player.Skill, int> dic = new Dictionary<Player.Skill, int>();
                dic.Add(Skill, int.Parse(data[2]));
                specialSkills.Add(key, dic);
            }
        }

        return specialSkills;
    }

    //練習成績
    public Dictionary<int, PlayerRecord> LoadPlayerRecord(string path)
    {
        string fileName = path + "/PlayerRecord.csv";
        var playerRecords = new Dictionary<int, PlayerRecord>();
        // A missing PlayerRecord.csv yields an empty map rather than an error.
        if (!System.IO.File.Exists(fileName))
        {
            return playerRecords;
        }
        var lines = System.IO.File.ReadAllLines(fileName);
        foreach (string line in lines)
        {
            var data = line.Split(',');
            PlayerRecord playerRecord = new PlayerRecord();
            // Columns 1 to 11 are always required. Later groups are read only when the row is long
            // enough; otherwise the record keeps its defaults.
            playerRecord.BatterBox = int.Parse(data[1]);
            playerRecord.CountBat = int.Parse(data[2]);
            playerRecord.Count4Ball = int.Parse(data[3]);
            playerRecord.CountHit = int.Parse(data[4]);
            playerRecord.CountRuida = int.Parse(data[5]);
            playerRecord.CountHomeRunTotal = int.Parse(data[6]);
            playerRecord.CountStrikeOut = int.Parse(data[7]);
            playerRecord.ThrowIning = int.Parse(data[8]);
            playerRecord.CountGetStrike = int.Parse(data[9]);
            playerRecord.CountGiveWalk = int.Parse(data[10]);
            playerRecord.LoosePoint = int.Parse(data[11]);
            // At least 20 parts means columns 12 to 19 are all present.
            if (data.Length >= 20)
            {
                playerRecord.EarnedRun = int.Parse(data[12]);
                playerRecord.Rbi = int.Parse(data[13]);
                playerRecord.CountSteal = int.Parse(data[14]);
                playerRecord.CountSacrifice = int.Parse(data[15]);
                playerRecord.CountError = int.Parse(data[16]);
                playerRecord.CountPitch = int.Parse(data[17]);
                playerRecord.CountHitted = int.Parse(data[18]);
                playerRecord.CountWildPitch = int.Parse(data[19]);
            }

            if (data.Length >= 21 && data[20].Length > 0)
            {
                playerRecord.ThrowBatter = int.Parse(data[20]);
            }
            
            // Needs 23 parts for columns 21 and 22. A name that TryParse cannot match sets the
            // enum to its zero value instead of throwing.
            if (data.Length > 22)
            {
                PlayerRecord.FuturePathBase fuBase;
                Enum.TryParse( data[21],out fuBase);
                PlayerRecord.FuturePath fu;
                Enum.TryParse(data[22],out fu);
                playerRecord.FuturePathBaseEnum = fuBase;
                playerRecord.FuturePathEnum = fu;
            }

            // DraftRank keeps its default when column 23 is blank.
            if (data.Length > 23 && data[23] != "")
            {
                playerRecord.DraftRank = int.Parse(data[23]);
            }
            
            // The three scout values use TryParse, so a blank column becomes 0. Rows written by
            // CreatePlayerRecordData have 28 parts, so every guard above passes for them.
            if (data.Length > 26)
            {
                int.TryParse(data[24],out var scoutPointBat);
                int.TryParse(data[25],out var scoutPointPitch);
                int.TryParse(data[26],out var scoutStartYear);
                playerRecord.ScoutPointBat = scoutPointBat;
                playerRecord.ScoutPointPitch = scoutPointPitch;
                playerRecord.ScoutPointStartedYear = scoutStartYear;
            }
            // The record is added under the id from column 0 only after all fields are read; a
            // repeated id in the file makes Dictionary.Add throw.
            playerRecords.Add(int.Parse(data[0]), playerRecord);
        }

        return playerRecords;
    }
}

#pragma warning restore 618
