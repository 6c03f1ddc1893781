// Stand-in for Unity's UnityEngine.Assertions.Assert: a failed assertion logs an error line and goes on (as Unity does in a build).
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsNotNull(object value)
        {
            IsNotNull(value, null);
        }

        public static void IsNotNull(object value, string message)
        {
            bool isNull = value is Object o ? o == null : value == null;
            if (isNull) Debug.LogError("Assertion failed: Value was Null, expected not Null" + (string.IsNullOrEmpty(message) ? "" : ": " + message));
        }
    }
}
