/*
 * Shows one special-skill row: the name and the value with its sign. Positive values get a "+" and
 * are drawn red; zero and negative values are drawn blue. For example, 2 shows "+2" in red, -1
 * shows "-1" in blue, and 0 shows "0" in blue.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 選手詳細の特殊スキル一行分
/// ・プラスは赤、マイナスは青で表示する（例：チャンス -1 は「チャンスに弱い」）
/// </summary>
public class SpecialSkillElement : MonoBehaviour
{
	[SerializeField] Text skillNameText = null;
	[SerializeField] Text skillValueText = null;

	public void SetSkillText(string skillName, int skillValue)
	{
		skillNameText.text = skillName;
		skillValueText.text = (skillValue > 0 ? "+" : "") + skillValue.ToString();
		skillValueText.color = skillValue > 0 ? Color.red : Color.blue;
	}
}
