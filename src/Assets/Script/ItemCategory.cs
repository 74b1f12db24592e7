/// <summary>
/// 練習道具（Item.Id）の種類. 番号は Item.CreateItem の id。
/// </summary>
public enum ItemCategory
{
    OUTGROUND = 1,          // グラウンド（大）
    PARKGROUND = 2,         // グラウンド（小）
    INDOOR_GRAND = 3,       // 屋内練習場
    BATTING_MACHINE = 4,    // ピッチングマシン
    DOUBLE_KNOCK = 5,       // ノックマシン
    BULLPEN = 6,            // ピッチングネット
    GYM = 7,                // 体育館
    FIELD = 8,              // タイヤ（ダッシュ用）
}
