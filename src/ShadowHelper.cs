namespace MiroLor.Blitz
{
    public static class ShadowHelper
    {
        /// <summary>
        /// The key holds the enum's full type name, so values of different enums never share a key:
        /// Model_Player.Prefs.CashCoins gives "MiroLor.Blitz.Model_Player.Prefs.CashCoins".
        /// </summary>
        public static string ToPrefsKey(this System.Enum value)
        {
            return value.GetType().FullName.Replace('+', '.') + "." + value.ToString();
        }
    }
}
