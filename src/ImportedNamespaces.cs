// using 行だけが名前を挙げている名前空間（中身から参照される型はない）.
// C# では using する名前空間に型が一つは要るので、空の目印クラスを置く。
// Core と Core.Commands は Core.Commands.SpecialTraining（Assets/Scripts/Training/Scene/SpecialTraining.cs）、
// BaseballGameCommon は下の子名前空間があるので目印は要らない。

namespace Common
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace Tutorial
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace StringExtensions
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace GameStatics
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace branenia.datAccess
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace InitialConfig.Globals
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace InitialConfig.SaveData
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace BaseballGameCommon.PlayerModel
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace BaseballGameCommon.PlayerState
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}

namespace BaseballGameCommon.BattedBallModel
{
    /// <summary>名前空間の目印（中身なし）</summary>
    internal static class NamespaceMarker { }
}
