/*
 * Handles taps on player entries in the game scene. On pointer down, the name of the parent object
 * decides the path: the starting order, the bench, the diamond, or anything else. Most paths open
 * the player dialog, whose second argument is true for players of another school, while
 * substitution modes also pass the tapped player into GameSceneScript's change flow. The empty
 * drag overrides make dragging do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchPlayerScript : DragObjectScript {

	/// <summary>
	/// Cache filled on first use by GetSchoolInGame.
	/// </summary>
	School currentSchoolInGame;
	[SerializeField]
	Transform pairLabel;

	public override void OnPointerDown (PointerEventData data)
	{
		// Entries without a player or with a null first name ignore taps.
		if (this.Player == null || this.Player.NameFirst == null) return;

		// Dispatch depends on these exact object names, so renaming those objects changes the
		// behaviour.
		if (transform.parent.name == "PaneMyOrder") {
			OnMainPlayerTouched (data);
		} else if (transform.parent.name == "BenchContent") {
			OnBenchPlayerTouched (data);
		} else if (transform.parent.name == "ImgDiamond") {
			OnDiamondPlayerTouched (data);
		} else {
			PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool().Id);
		}
	}

	/// <summary>
	/// 先発メンバータッチ時
	/// </summary>
	void OnMainPlayerTouched(PointerEventData data){
		PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool().Id);
	}

	/// <summary>
	/// ベンチメンバータッチ時
	/// </summary>
	void OnBenchPlayerTouched(PointerEventData data){
		// Players with a nonzero PositionInGame only show their dialog.
		if (this.Player.PositionInGame != 0) {
			PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool ().Id);
			return;
		}

		// In the four change modes, the tapped bench player is also handed to
		// OnChangePlayerTouched, for example as the pinch runner after the diamond step below.
		if (GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangeBatter 
			|| GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangePlayerBench
			|| GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangePlayerInitial 
			|| GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangeRunnerBench) {
			PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool ().Id);

			GameSceneScript.Instance.OnChangePlayerTouched (this.Player);
		}else {
		    PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool ().Id);
		}
	}

	/// <summary>
	/// ダイアモンド中の選手をタッチした場合
	/// </summary>
	void OnDiamondPlayerTouched(PointerEventData data){

		//走者がいない場合
		if (player.NowRunnerBase <= 0) {
			//通常のメンバー表示
			PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool ().Id);
			return;
		}

		//選手を選択し走者を変えるモードなら
		if (GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangeRunnerRunner
			|| GameSceneScript.Instance.GetMode () == GameSceneScript.Mode.ChangeRunnerBench) {
			// Highlights the paired label when one is set, otherwise this entry; UnfocusAll comes
			// first so only one entry stays focused.
			GameScene.RawPlayerGame tmpScript = this.transform.GetComponent<GameScene.RawPlayerGame> ();
			if (pairLabel != null) {
				tmpScript = pairLabel.GetComponent<GameScene.RawPlayerGame> ();
			}
			tmpScript.UnfocusAll (null);
			tmpScript.Focus ();
			// The runner is stored first, and the mode switch means the next bench tap supplies
			// the substitute; the message object is looked up under the grandparent.
			GameSceneScript.Instance.SelectedPlayerFirst = this.Player;

			transform.parent.parent.Find ("PaneMessage").Find ("TextMessage").GetComponent<Text> ().text = "ベンチから代走を選んでください";
			GameSceneScript.Instance.SetMode (GameSceneScript.Mode.ChangeRunnerBench);
		} else {
			//通常のメンバー表示
			PanePlayerDialogs.Instance.ShowDialog (player, player.SchoolBelong.Id != GameData.GetMySchool ().Id);
		}
	}

	/// <summary>
	/// 試合中の選手が所属する学校を返す
	/// </summary>
	/// <returns>The school in game.</returns>
	School GetSchoolInGame(){
		// The first call picks the user's school for own-team lists, otherwise it loads the
		// opponent from the current schedule's OtherTeamId; later calls return the cached school.
		if (currentSchoolInGame != null) {
			return currentSchoolInGame;
		}
		if (this.transform.parent.name == "BenchContent" || this.transform.parent.name == "PaneMyOrder") {
			currentSchoolInGame = GameData.GetMySchool ();
		}else{
			SchoolDao tmpSchooldao = new SchoolDao();
			GameSchedule schedule = GameSceneScript.Instance.GetNowSchedule ();
			currentSchoolInGame = tmpSchooldao.LoadSchool (schedule.OtherTeamId);
		}
		return currentSchoolInGame;
	}

	public override void OnBeginDrag(PointerEventData data)
	{
	}
	
	public override void OnDrag(PointerEventData data)
	{
	}
	
	public override void OnEndDrag(PointerEventData data)
	{

	}
}
