/*
 * Drives a dialog for editing a manager within a point budget. ShowManager stores the budget,
 * shows the bonus controls, hides the child named BtnClose, fills the name plate and the idea and
 * humanity icons from the manager, and then calls OnDropdownChanged. That method recomputes the
 * cost from idea, humanity and the four skill dropdowns and colours the cost red when it exceeds
 * the budget. The idea and humanity buttons and the dropdowns feed the same recalculation,
 * CheckCost reports whether the current choice fits, and SetManager writes the edited values back
 * onto a Manager.
 */
using UnityEngine;
using UnityEngine.UI;
using WindowSort;

namespace InitialConfig
{
	/// <summary>
	/// 監督設定ダイアログ
	/// </summary>
	[RequireComponent(typeof(WindowElement))]
	public class ManagerDialogConfig : MonoBehaviour
	{
		#region 定数
		private const string SUBJECT_DEFAULT = "監督情報";
		private const int SUBJECT_DEFAULT_SIZE = 39;
		private const float PLATE_SIDE_SPAN = 60f;
		private const float PLATE_STR_SPAN = 44f;
		#endregion
		/// <summary>
		/// Height of the name plate; only its width varies with the name.
		/// </summary>
		private const float PLATE_HEIGHT = 73.28784f;

		private readonly Vector2 BONUS_ABILITY_POSITION = new Vector2(-25f, 0f);

		/// <summary>
		/// Colour of the current cost text while it is within the budget; BONUS_VALUE_OVER_COLOR
		/// takes over once the cost exceeds it.
		/// </summary>
		private readonly Color BONUS_VALUE_COLOR = new Color(255 / 255f, 183 / 255f, 88 / 255f); 
		private readonly Color BONUS_VALUE_OVER_COLOR = Color.red; 

		private readonly Color COLOR_RANK_S = new Color(255 / 255f, 52 / 255f, 157 / 255f);
		private readonly Color COLOR_RANK_A = new Color(255 / 255f, 103 / 255f, 83 / 255f); 
		private readonly Color COLOR_RANK_B = new Color(255 / 255f, 155 / 255f, 83 / 255f); 
		private readonly Color COLOR_RANK_C = new Color(255 / 255f, 213 / 255f, 83 / 255f); 
		private readonly Color COLOR_RANK_D = new Color(177 / 255f, 255 / 255f, 83 / 255f); 
		private readonly Color COLOR_RANK_E = new Color(83 / 255f, 255 / 255f, 255 / 255f);
		private readonly Color COLOR_RANK_F = new Color(94 / 255f, 83 / 255f, 255 / 255f); 
		private readonly Color COLOR_RANK_G = new Color(149 / 255f, 149 / 255f, 149 / 255f);

		private readonly Color COLOR_PITCHER = new Color(255 / 255f, 152 / 255f, 134 / 255f);
		private readonly Color COLOR_CATCHER = new Color(134 / 255f, 154 / 255f, 255 / 255f);
		private readonly Color COLOR_INFIELDER = new Color(255 / 255f, 235 / 255f, 149 / 255f);
		private readonly Color COLOR_OUTFIELDER = new Color(149 / 255f, 255 / 255f, 126 / 255f);
		private readonly Color COLOR_MANAGER = new Color(255 / 255f, 183 / 255f, 86 / 255f);
		#region 変数
		/// <summary>
		/// Point budget passed to ShowManager; OnDropdownChanged and CheckCost compare the computed
		/// cost against it.
		/// </summary>
		private int bonus = 0;

		[SerializeField] private Sprite[] ideaIcons = new Sprite[10];
		[SerializeField] private Sprite[] humanNatureIcons = new Sprite[10];
		/// <summary>
		/// Ordered S, A, B, C, D, E, F, G for GetSpriteForRank, so ranks S through G use indexes 0
		/// to 7.
		/// </summary>
		[SerializeField] private Sprite[] rankSprites = new Sprite[8]; 

		/// <summary>
		/// monoBehavior's string
		/// </summary>
		[SerializeField] private Text subjectText;
		[SerializeField] private Text dspText;
		[SerializeField] private Image namePlateImage;//DialogBack

		[SerializeField] private Image dspIdeaImage;
		[SerializeField] private Image dspHumanNatureImage;
		[SerializeField] private Image dspBattingTechStrImage;
		[SerializeField] private Image dspRunningTechStrImage;
		[SerializeField] private Image dspBatteryTechStrImage;
		[SerializeField] private Image dspDefenseTechStrImage;

		[SerializeField] private GameObject bonusObjectsParent;
		[SerializeField] private Dropdown dropBat;
		[SerializeField] private Dropdown dropBattery;
		[SerializeField] private Dropdown dropFielder;
		[SerializeField] private Dropdown dropRun;
		[SerializeField] private Text dspNowBonusText;
		[SerializeField] private Text dspTotalBonusText;

		[SerializeField] private Dropdown characterDrop;

		/// <summary>
		/// Working copies edited by the dialog; they reach a Manager only when SetManager is
		/// called.
		/// </summary>
		private int character;
		private int idea;
		private int humanity;
		#endregion

		#region パブリックメソッド
		public void ShowManager(Manager manager, int bonus)
		{
			this.bonus = bonus;
			bonusObjectsParent.SetActive(true);
			this.transform.Find("BtnClose").gameObject.SetActive(false);
			dspNowBonusText.text = "0";
			dspTotalBonusText.text = bonus.ToString();

			// Each skill dropdown's selected option text is parsed as a number, turned into a rank
			// string by Player.Ability40ToStr and shown as a rank sprite.
			dspBattingTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropBat.options[dropBat.value].text)));
			dspRunningTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropRun.options[dropRun.value].text)));
			dspBatteryTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropBattery.options[dropBattery.value].text)));
			dspDefenseTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropFielder.options[dropFielder.value].text)));

			// OnDropdownChanged runs after ShowManagerInfoCommon so the cost includes the idea and
			// humanity just loaded from the manager.
			ShowManagerInfoCommon(manager, bonus);
			OnDropdownChanged();
		}

		private void ShowManagerInfoCommon(Manager manager, int bonus = 0)
		{
			string managerName = manager.NameFullNamePlate;
			// Half-width spaces become the ideographic space U+3000 before the name is shown and
			// measured.
			managerName = managerName.Replace(' ', '\u3000');
			dspText.text = managerName;

			// Plate width is 60 plus 44 per measured unit; a name measuring 4 units gives 60 + 4 ×
			// 44 = 236.
			namePlateImage.rectTransform.sizeDelta = new Vector2(PLATE_SIDE_SPAN + GetFullWidthSpace(managerName) * PLATE_STR_SPAN, PLATE_HEIGHT);

			transform.Find("dspCharacter").GetComponent<Text>().text = manager.CharacterString();
			character = manager.Character;
			// Values of zero or below become 1 so that idea - 1 and humanity - 1 stay valid
			// indexes into the icon arrays.
			idea = manager.Idea > 0 ? manager.Idea : 1 ;
			humanity = manager.Humanity > 0 ? manager.Humanity : 1 ;

			dspIdeaImage.sprite = ideaIcons[idea - 1];
			dspHumanNatureImage.sprite = humanNatureIcons[humanity - 1];

			gameObject.SetActive(true);
		}
		#endregion
		void NoFunction()
		{ }

		/// <summary>
		/// Cost is idea plus humanity plus each skill divided by its divisor and rounded up:
		/// battery and batting by 5, fielding by 7, running by 10. For idea 3, humanity 2, battery
		/// 12, batting 10, fielding 8 and running 15 it is 3 + 2 + 3 + 2 + 2 + 2 = 14. int.Parse
		/// throws if an option text is not a number.
		/// </summary>
		public int CalcNowBonus()
		{
			int ret = 0;
			ret += idea;
			ret += humanity;

			ret += Mathf.CeilToInt(int.Parse(dropBattery.options[dropBattery.value].text) / 5f);
			ret += Mathf.CeilToInt(int.Parse(dropBat.options[dropBat.value].text) / 5f);
			ret += Mathf.CeilToInt(int.Parse(dropFielder.options[dropFielder.value].text) / 7f);
			ret += Mathf.CeilToInt(int.Parse(dropRun.options[dropRun.value].text) / 10f);
			return ret;

		}
		public void OnDropdownChanged()
		{
			int cost = CalcNowBonus();
			dspNowBonusText.text = cost.ToString();
			dspBattingTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropBat.options[dropBat.value].text)));
			dspRunningTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropRun.options[dropRun.value].text)));
			dspBatteryTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropBattery.options[dropBattery.value].text)));
			dspDefenseTechStrImage.sprite = GetSpriteForRank(Player.Ability40ToStr(System.Convert.ToInt32(dropFielder.options[dropFielder.value].text)));

			// The text turns red only when the cost is strictly greater than the budget, the same
			// boundary CheckCost uses.
			if ( bonus < cost)
				dspNowBonusText.color = BONUS_VALUE_OVER_COLOR;
			else
				dspNowBonusText.color = BONUS_VALUE_COLOR;
		}
		/// <summary>
		/// Each full-width character counts 1 and any other character 0.6, from adding 1 plus
		/// either 1 or 0.2 and halving the total; "AB" measures 1.2.
		/// </summary>
		float GetFullWidthSpace(string str)
		{
			float ret = 0f;
			for (int i = 0; i < str.Length; i++)
			{
				ret += 1;
				if (StringUtil.IsFullWidthChar(str[i]))
					ret += 1;
				else ret += 0.2f;
			}
			return ret/2;
		}

		public Sprite GetSpriteForRank(string rankStr)
		{
			// Any string other than S to F, including null, falls through to the G sprite.
			switch(rankStr)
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
				case "G":
				default:
					return rankSprites[7];
			}
		}

		/// <summary>
		/// Same rank mapping as GetSpriteForRank but yields a colour; an unknown rank gets the G
		/// colour.
		/// </summary>
		private Color GetColorForRank(string rankStr)
		{
			switch (rankStr)
			{
				case "S":
					return COLOR_RANK_S;

				case "A":
					return COLOR_RANK_A;

				case "B":
					return COLOR_RANK_B;

				case "C":
					return COLOR_RANK_C;

				case "D":
					return COLOR_RANK_D;

				case "E":
					return COLOR_RANK_E;

				case "F":
					return COLOR_RANK_F;

				case "G":
				default:
					return COLOR_RANK_G;
			}
		}

		/// <summary>
		/// Field number 1 is pitcher, 2 catcher, 3 to 6 infield, 7 to 9 outfield, 10 makes the
		/// plate transparent, and any other number uses the manager colour.
		/// </summary>
		public void SetPositionColor(int fieldNo)
		{
			Color color;

			switch (fieldNo)
			{
				case 1:
					color = COLOR_PITCHER;
					break;

				case 2:
					color = COLOR_CATCHER;
					break;

				case 3:
				case 4:
				case 5:
				case 6:
					color = COLOR_INFIELDER;
					break;

				case 7:
				case 8:
				case 9:
					color = COLOR_OUTFIELDER;
					break;

				case 10:
					color = Color.clear;
					break;

				default:
					color = COLOR_MANAGER;
					break;
			}
			namePlateImage.color = color;
		}

		/// <summary>
		/// Returns true while the cost is at most the budget, so a cost equal to the budget passes.
		/// </summary>
		public bool CheckCost()
		{
			//cost計算
			if (CalcNowBonus() > bonus)
				return false;
			return true;
		}
		/// <summary>
		/// Stores the dropdown's selected index directly as the character value.
		/// </summary>
		public void CharacterChangeDrop()
		{
			character = characterDrop.value;
		}

		public void IdeaOnClick(int diff)
		{
			// Clamped to 1 through 10 to match the ten icons, then the cost is recomputed because
			// idea counts toward it.
			idea = Mathf.Clamp(idea + diff, 1, 10);
			dspIdeaImage.sprite = ideaIcons[idea - 1];

			OnDropdownChanged();
		}

		public void HumanOnClick(int diff)
		{
			humanity = Mathf.Clamp(humanity + diff, 1, 10);
			dspHumanNatureImage.sprite = humanNatureIcons[humanity - 1];

			OnDropdownChanged();
		}

		/// <summary>
		/// Skill values come from the dropdowns' current option text, so they reflect the selection
		/// at the moment of this call.
		/// </summary>
		public void SetManager(Manager manager)
		{
			manager.Character = character;
			manager.Humanity = humanity;
			manager.Idea = idea;
			manager.SkillBattery = System.Convert.ToInt32(dropBattery.options[dropBattery.value].text);
			manager.SkillBat = System.Convert.ToInt32(dropBat.options[dropBat.value].text);
			manager.SkillFielder = System.Convert.ToInt32(dropFielder.options[dropFielder.value].text);
			manager.SkillRun = System.Convert.ToInt32(dropRun.options[dropRun.value].text);
		}
	}
}
