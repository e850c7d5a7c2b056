/// <summary>
/// アプリ内で共通で使う定数クラス
/// </summary>
public static partial class DRConstant
{
    // Time メソッド名
    public static class TimeMethodName
    {
        /// <summary>
        /// Method name held as text, so renaming the handler does not fail at compile time.
        /// </summary>
        public const string PlayerTimeResumed = "OnPlayerTimeResumed";
    }
}
