/*
 * Keeps a static Instance pointing at this component, cleared on destroy. When the scene starts,
 * it shows a white flag for team 1 and a red flag for team 2, and hides the flag for any other
 * team.
 */
using UnityEngine;

public class DRHomeObjectManager : MonoBehaviour
{
	public UISprite RefHomeFlagObj;

	public static DRHomeObjectManager Instance{get;private set;}

	private void Awake()
	{
		Instance = this;
	}

	private void OnDestroy()
	{
		Instance = null;
	}

	private void OnStartScene()
	{
		switch(DRTemporaryGameData.User.TeamId)
		{
		case 1:
			RefHomeFlagObj.gameObject.SetActive(true);
			RefHomeFlagObj.spriteName = "Home_Flag_White";
			break;
		case 2:
			RefHomeFlagObj.gameObject.SetActive(true);
			RefHomeFlagObj.spriteName = "Home_Flag_Red";
			break;
		default:
			RefHomeFlagObj.gameObject.SetActive(false);
			break;
		}
	}

	public void SetVisible(bool visible)
	{
	}
}
