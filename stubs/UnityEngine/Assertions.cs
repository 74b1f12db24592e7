// Stands in for UnityEngine.Assertions (the game imports the namespace but calls nothing in it).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition)
        {
            if (!condition) Debug.LogError("Assertion failed");
        }
    }
}
