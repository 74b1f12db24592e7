// Stands in for the third-party FileSelector (a file/folder browser window of the Unity asset store), which is not in
// the repository. A small working replacement: GetFile opens a picker object in the scene whose path field the user
// sets and confirms (Confirm(path) / Cancel(), or the field and its buttons), then the callback gets the status and path.
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class FileSelector : MonoBehaviour
{
    /// <summary>
    /// 選ぶ対象: 保存先ファイル、フォルダ
    /// </summary>
    public enum Mode { Save, Directory }

    /// <summary>
    /// 選択結果
    /// </summary>
    public enum Status { Success, Cancelled }

    public delegate void OnFileSelected(Status status, string path);

    private const string ANY_EXTENSION = ".*";

    private static GameObject selectorObject;

    /// <summary>
    /// ウィンドウの位置と大きさ
    /// </summary>
    public Rect windowDimensions;

    [SerializeField]
    private Text messageText;
    [SerializeField]
    private InputField pathInput;
    [SerializeField]
    private Text errorText;
    [SerializeField]
    private Button okButton;
    [SerializeField]
    private Button cancelButton;

    private OnFileSelected callback;
    private string extension;
    private Mode mode;
    private string openedDirectory;

    void Awake()
    {
        okButton.onClick.AddListener(() => Confirm(pathInput.text));
        cancelButton.onClick.AddListener(Cancel);
    }

    /// <summary>
    /// 選択ウィンドウを開く。選ばれるかキャンセルされるとcallbackを呼ぶ
    /// </summary>
    public static void GetFile(string startDirectory, OnFileSelected callback, string extension, Mode mode,
        string message, string defaultFileName)
    {
        if (!selectorObject)
        {
            selectorObject = new GameObject("FileSelector");
            selectorObject.AddComponent<FileSelector>();
        }
        selectorObject.GetComponent<FileSelector>().Open(startDirectory, callback, extension, mode, message, defaultFileName);
    }

    /// <summary>
    /// 選択ウィンドウのオブジェクト（開いていなければnull）
    /// </summary>
    public static GameObject GetGameObject()
    {
        return selectorObject;
    }

    /// <summary>
    /// 結果を返さずにウィンドウを閉じる
    /// </summary>
    public void Close()
    {
        callback = null;
        Destroy(gameObject);
        selectorObject = null;
    }

    /// <summary>
    /// パスを確定する。空文字なら入力欄のパスを使う。
    /// フォルダは存在するもの、保存先は存在するフォルダ内のファイル名でなければ受け付けない
    /// </summary>
    public void Confirm(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            pathInput.text = path;
        }
        // 本物のダイアログと同じく、答えは開いているフォルダから見た絶対パス
        string selected = pathInput.text.Trim();
        if (selected != "") selected = Path.GetFullPath(Path.Combine(openedDirectory, selected)).Replace('\\', '/');
        switch (mode)
        {
            case Mode.Directory:
                if (!Directory.Exists(selected))
                {
                    errorText.text = "フォルダが存在しません。";
                    return;
                }
                selected = selected.TrimEnd('/', '\\');
                break;
            case Mode.Save:
                string directory = Path.GetDirectoryName(selected);
                if (Path.GetFileName(selected) == "" || (directory != "" && !Directory.Exists(directory)))
                {
                    errorText.text = "保存先が正しくありません。";
                    return;
                }
                if (extension != ANY_EXTENSION && !selected.EndsWith(extension))
                {
                    selected += extension;
                }
                break;
        }
        Finish(Status.Success, selected);
    }

    /// <summary>
    /// 選ばずに閉じる
    /// </summary>
    public void Cancel()
    {
        Finish(Status.Cancelled, "");
    }

    private void Open(string startDirectory, OnFileSelected callback, string extension, Mode mode,
        string message, string defaultFileName)
    {
        this.callback = callback;
        this.extension = extension;
        this.mode = mode;
        messageText.text = message;
        errorText.text = "";
        openedDirectory = startDirectory.Replace('\\', '/').TrimEnd('/');
        pathInput.text = string.IsNullOrEmpty(defaultFileName) ? openedDirectory : openedDirectory + "/" + defaultFileName;
    }

    private void Finish(Status status, string path)
    {
        OnFileSelected selected = callback;
        Close();
        selected?.Invoke(status, path);
    }
}
