using Xunit;

// エンジンの状態（シーン、静的なゲームデータ）を全テストで共有するため、並列に走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]
