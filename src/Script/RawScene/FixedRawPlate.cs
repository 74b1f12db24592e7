/*
 * Fills a name plate from a Player or from raw values: the name text with a font size shrinking
 * with its length, the name colouring from the injury and sabotage flags, and a background colour
 * picked from a fielding position number.
 */
using UnityEngine;
using UnityEngine.UI;

public class FixedRawPlate : AbstractRawPlayer {
	//------------------------------------------------------------------------------------------------
	//メソッド
	//------------------------------------------------------------------------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	public override void Init(Player player) {
		SetDisplayName(player.NameFirst, player.NameLast);
		SetColorDisplayName(player.IsInjury, player.IsSabotage);
		SetPositionColor(player.TrainingPosition);
	}

	/// <summary>
	/// Same steps as Init(Player), but from plain values, so a plate can be built without a Player.
	/// </summary>
	public void Init(string firstName, string secondName, bool isInjury, bool isSabotage, int fieldNo) {
		SetDisplayName(firstName, secondName);
		SetColorDisplayName(isInjury, isSabotage);
		SetPositionColor(fieldNo);
	}

	/// <summary>
	/// 表示名の設定
	/// </summary>
	public void SetDisplayName(string firstName, string secondName) {
		if( firstName == null ) {
			Debug.LogError("表示名の名字がありません。");
			return;
		}
		// Both names are shown only when the first has under 5 characters and both together under
		// 8; 3+4 shows both, 4+4 only the first.
		if( (firstName.Length < 5) && //名字が5文字未満で、文字の合計が8文字未満ならば
			((firstName.Length + secondName.Length) < 8) ) {
			this.displayName.text = firstName + " " + secondName;
		} else {
			//名字のみ表示とする
			this.displayName.text = firstName;
		}
		//文字表示量で表示する大きさを変更する
		string target = this.displayName.text;
		// Text of 5 characters or fewer gets 44, and each further character takes 6 off, so a
		// 7-character text (3 + space + 3) gets 32.
		if( target.Length <= 5 ) {
			this.displayName.fontSize = 44;
		} else {
			this.displayName.fontSize = 44 - 6 * (target.Length - 5);
		}
	}

	/// <summary>
	/// ポジションに応じて背景色を変更する
	/// </summary>
	public override void SetPositionColor(int fieldNo) {
		Color col;
		// 1 pitcher, 2 catcher, 3-6 infield, 7-9 outfield, 10 transparent, any other number the
		// manager colour.
		switch( fieldNo ) {
		case 1:	col = COLOR_PITCHER; break;	//投手
		case 2:	col = COLOR_CATCHER; break;	//捕手
		case 3: case 4: case 5: case 6:	col = COLOR_INFIELDER; break;	//内野
		case 7: case 8: case 9:	col = COLOR_OUTFIELDER; break;	//外野
		case 10:	col = Color.clear; break;	//クリア
		default:	col = COLOR_MANAGER; break;
		}

		this.backGroundImage.color = col;
	}

	public Color GetPlateColor() {
		// Returns the colour SetPositionColor last set.
		return this.backGroundImage.color;
	}
}
