/// <summary>
/// アプリ内で共通で使う定数クラス（シーン名）
/// </summary>
public static partial class DRConstant
{
    // シーン名（ToString() でシーン名として使う）
    public enum Scene
    {
        /// <summary>
        /// Renaming a member changes the scene name it produces, so member names must match the
        /// scene names exactly.
        /// </summary>
        BootTitleScene,
        MainQuestCategoryScene,
        PresentBoxScene,
        UserCharacterRegistrationScene,
        UserNameRegistrationScene,
    }
}
