/*
 * Base for player name plates. Init sets the name text, colors the name by injury or sabotage
 * state, and colors the background by training position. Draggable plates share a placeholder
 * protocol: BeginDragFromSlot puts a bench-slot placeholder at the plate's sibling index and
 * records its parent and position. Afterwards, InsertToBenchSlot returns the plate to the
 * placeholder's index, or DeleteBenchSlot discards the placeholder. benchSlotTransform is the
 * state these calls share, and it is null whenever those methods have no placeholder to use.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選手名プレートの基底（練習画面・編成画面・試合画面のプレート）
/// </summary>
public abstract class AbstractRawPlayer : MonoBehaviour
{
	[SerializeField]
	protected Text displayName;
	[SerializeField]
	protected Image backGroundImage;

	//ポジションごとの背景色
	protected static readonly Color COLOR_PITCHER = new Color(1f, 0.59607846f, 0.5254902f);
	protected static readonly Color COLOR_CATCHER = new Color(0.5254902f, 0.6039216f, 1f);
	protected static readonly Color COLOR_INFIELDER = new Color(1f, 0.92156863f, 0.58431375f);
	protected static readonly Color COLOR_OUTFIELDER = new Color(0.58431375f, 1f, 0.49411765f);
	protected static readonly Color COLOR_MANAGER = new Color(1f, 0.7176471f, 0.3372549f);

	//------------------------------------------------------------------------------------------------
	//ドラッグできるプレート（練習画面・編成画面）で共通
	//------------------------------------------------------------------------------------------------
	protected bool isDropping;

	public Transform parentTransform;
	protected Transform preParent;
	protected Vector2 prePosision;

	[SerializeField]
	protected CanvasGroup canvasGroup;

	[SerializeField]
	private GameObject benchSlotPrefab;

	protected Transform benchSlotTransform;

	public bool IsDropping
	{
		get { return isDropping; }
		set { isDropping = value; }
	}

	public Transform PreParent
	{
		get { return preParent; }
		set { preParent = value; }
	}

	public Vector2 PrePos{
		get{ return this.prePosision; }
	}

	public Transform BenchSlotTransform{
		set{ this.benchSlotTransform = value; }
		get{ return this.benchSlotTransform; }
	}

	//------------------------------------------------------------------------------------------------
	//メソッド
	//------------------------------------------------------------------------------------------------
	/// <summary>
	/// 選手の名前・状態・練習中のポジションを表示する
	/// </summary>
	public virtual void Init(Player player)
	{
		SetDisplayName(player.NameFullNamePlate);
		SetColorDisplayName(player.IsInjury, player.IsSabotage);
		SetPositionColor(player.TrainingPosition);
	}

	/// <summary>
	/// 表示名の設定
	/// </summary>
	public void SetDisplayName(string fullName)
	{
		this.displayName.text = fullName;
	}

	/// <summary>
	/// 怪我・サボり中の選手は名前の色を変える
	/// </summary>
	public void SetColorDisplayName(bool isInjury, bool isSabotage)
	{
		this.displayName.color = GetNameColor(isInjury, isSabotage);
	}

	public static Color GetNameColor(bool isInjury, bool isSabotage)
	{
		// Injury is checked first, so a player who is both injured and sabotaging shows red.
		if (isInjury)
		{
			return Color.red;	//怪我
		}
		else if (isSabotage)
		{
			return Color.blue;	//サボり
		}
		return Color.black;
	}

	/// <summary>
	/// ポジションに応じて背景色を変更する
	/// </summary>
	public virtual void SetPositionColor(int fieldNo)
	{
		this.backGroundImage.color = GetPositionColor(fieldNo);
	}

	public static Color GetPositionColor(int fieldNo)
	{
		// Field numbers 1 to 9 follow baseball position numbering, and 10 gives a transparent
		// background. Any other value, including 0, falls back to the manager color.
		switch (fieldNo)
		{
		case 1:	return COLOR_PITCHER;	//投手
		case 2:	return COLOR_CATCHER;	//捕手
		case 3: case 4: case 5: case 6:	return COLOR_INFIELDER;	//内野
		case 7: case 8: case 9:	return COLOR_OUTFIELDER;	//外野
		case 10:	return Color.clear;	//クリア
		default:	return COLOR_MANAGER;
		}
	}

	/// <summary>
	/// ドラッグを始める: 元の場所に空き枠を置き、元の位置と親を控える
	/// </summary>
	protected void BeginDragFromSlot()
	{
		// The old reference is cleared so that SetBenchSlot can store the new placeholder for this
		// drag.
		this.benchSlotTransform = null;
		this.SetBenchSlot();

		this.prePosision = this.transform.position;
		this.preParent = this.transform.parent;

		if (this.canvasGroup != null)
		{
			// With blocksRaycasts off, pointer events pass through the dragged plate to whatever
			// drop target lies under it. Plates without a CanvasGroup skip this step.
			this.canvasGroup.blocksRaycasts = false;
		}

		this.parentTransform = this.transform.parent;
	}

	public virtual void SetBenchSlot()
	{
		// The index is read before instantiating because Instantiate adds the slot as the last
		// child. Moving the slot to the plate's index puts it in the plate's spot and pushes the
		// plate one position later.
		int siblingIndex = this.transform.GetSiblingIndex();
		this.benchSlotTransform = GameObject.Instantiate(benchSlotPrefab, this.transform.parent).transform;
		this.benchSlotTransform.SetSiblingIndex(siblingIndex);
	}

	public void InsertToBenchSlot()
	{
		// The plate goes back to its pre-drag parent even when no placeholder exists. Assigning
		// transform.parent keeps the plate's world position.
		this.transform.parent = this.preParent;

		if (this.benchSlotTransform == null)
		{
			return;
		}

		// The index is read before Destroy. Because Unity defers Destroy to the end of the frame,
		// the slot still counts as a sibling here: with the slot at index 2, the plate takes index
		// 2 and the slot moves after it until it is removed.
		int index = this.benchSlotTransform.GetSiblingIndex();
		Destroy(this.benchSlotTransform.gameObject);
		this.benchSlotTransform = null;
		this.transform.SetSiblingIndex(index);
	}

	public void DeleteBenchSlot()
	{
		// Does nothing when there is no placeholder. Otherwise it destroys the placeholder and
		// clears the reference, so a later InsertToBenchSlot only restores the parent.
		if (this.benchSlotTransform != null)
		{
			Destroy(this.benchSlotTransform.gameObject);
			this.benchSlotTransform = null;
		}
	}
}
