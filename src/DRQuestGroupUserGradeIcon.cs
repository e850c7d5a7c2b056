/*
 * Shows a quest group's user grade as a sprite on this GameObject. Init hides the object for None
 * and shows the matching sprite for Beginner and Intermediate. Grade values outside these three
 * leave the icon unchanged.
 */
using UnityEngine;
using DRData;

/// <summary>
/// クエストグループの難易度表示クラス
/// </summary>
public class DRQuestGroupUserGradeIcon : MonoBehaviour
{
    [SerializeField]
    private UISprite _img;

    /// <summary>
    /// The sprite and the active state are written only when they differ from the current ones.
    /// </summary>
    public void Init(EUserGrade userGrade)
    {
        switch(userGrade)
        {
            case EUserGrade.None:
                Hide();
                break;
            case EUserGrade.Beginner:
                SetSprite("quest_difficulty_begginer");
                Show();
                break;
            case EUserGrade.Intermediate:
                SetSprite("quest_difficulty_intermediate");
                Show();
                break;
        }
    }

    private void SetSprite(string spriteName)
    {
        if(_img.spriteName != spriteName)
        {
            _img.spriteName = spriteName;
        }
    }

    private void Show()
    {
        if(!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
    }

    private void Hide()
    {
        if(this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }
}
