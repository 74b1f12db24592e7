/*
 * Holds a catcher-compatibility value for a heart icon and shows or hides the sibling object
 * ToolTip under the icon's parent, filled with the signed value, placed 110 to the right of and 20
 * above the icon, and coloured by sign.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ハートアイコンに関連するクラス
/// </summary>
public class IconHeartScript : MonoBehaviour {
	//------------------------------------------------------------------------------------------------
	// フィールド
	//------------------------------------------------------------------------------------------------
	///ハートのエフェクト
	private int effect;

	//------------------------------------------------------------------------------------------------
	// プロパティ
	//------------------------------------------------------------------------------------------------
	///ハートのエフェクト/格納・取得用
	public int Effect {
		get {
			return this.effect;
		}
		set {
			this.effect = value;
		}
	}
	//------------------------------------------------------------------------------------------------
	// メソッド
	//------------------------------------------------------------------------------------------------
	///ツールチップの表示
	public void ShowToolTip() {
		//値が変更されてなければ無駄なので終了
		if( this.effect == 0 ) { return; }
		//ツールチップ表示部を呼び出して、相性の文字列に置換
		string posStr = this.effect > 0 ? "+" : "";
		// Zero has already returned, leaving the tooltip as it was; positives get an explicit +
		// and negatives their own minus from ToString, so 3 reads 捕手との相性 +3 and -2 reads 捕手との相性
		// -2.
		this.transform.parent.Find("ToolTip/Text").GetComponent<Text>().text = "捕手との相性 " + posStr + this.effect.ToString();
		//ツールチップそのもの、ゲームオブジェクトを表示させる
		this.transform.parent.Find("ToolTip").gameObject.SetActive(true);
		//アイコンのx座標にプラス、アイコン分ずれた位置へツールチップを移動
		this.transform.parent.Find("ToolTip").localPosition = new Vector2(this.transform.localPosition.x + 110f, this.transform.localPosition.y + 20f);
		//プラスなら赤文字
		if( this.effect > 0 ) {
			// Positive is red, negative blue; zero never reaches this.
			this.transform.parent.Find("ToolTip/Text").GetComponent<Text>().color = Color.red;
		//マイナスなら青文字
		} else {
			this.transform.parent.Find("ToolTip/Text").GetComponent<Text>().color = Color.blue;
		}
	}

	///ツールチップの非表示
	public void HideToolTip() {
		//ツールチップ自体も非表示にする
		this.transform.parent.Find("ToolTip").gameObject.SetActive(false);
	}

}
