/// <summary>
/// 選手ダイアログ（PanePlayerDialogs.ShowDialog）で開くページ.
/// </summary>
public enum PanePlayerDialogMode
{
	/// <summary>
	/// In ShowDialog, NONE and PLAYER open the fielder page too. Only PITCHER opens the pitcher
	/// page.
	/// </summary>
	NONE,       // 指定なし
	PLAYER,     // 選手
	FIELDER,    // 野手
	PITCHER,    // 投手
}
