/// <summary>
/// セーブファイル一覧の行（ClickableScript）が押された時に、そのファイル名を渡すデリゲート.
/// </summary>
public delegate void TouchDelegate(string fileName);
