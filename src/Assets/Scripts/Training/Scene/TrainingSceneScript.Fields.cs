/*
 * Holds the training scene's shared state: the single instance, the BGM now playing, and the one
 * weekday whose plan is edited. It also holds the training place panels, the player plates, the
 * plan and leader chosen for each place, and a map from weekday to place to the players training
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class TrainingSceneScript : MonoBehaviour
{
	//練習場の数
	public const int MAX_PLACES = 6;

	private static TrainingSceneScript instance;

	//再生中のBGM
	private string nowBgmTitle;

	//操作する曜日(練習計画は1つだけ使う)
	private int operateDay = 1;

	//練習場パネル
	[SerializeField]
	private RectTransform[] paneTrainPlaceRTfs;

	//選手プレート
	private List<GameObject> rawPlayers = new List<GameObject>();

	//練習場ID→練習内容、リーダー
	private Dictionary<int, TrainingStrategy> tmpTrainingPlans = new Dictionary<int, TrainingStrategy>();
	private Dictionary<int, Person> tmpTrainingLeaders = new Dictionary<int, Person>();

	//曜日→練習場ID→練習する選手
	private Dictionary<int, Dictionary<int, List<Player>>> trainingPlayers = new Dictionary<int, Dictionary<int, List<Player>>>();
}
