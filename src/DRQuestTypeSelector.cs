/*
 * Arranges three quest type buttons for the configured quest type: the button for that type is
 * disabled and hidden, and the other two are placed at the left and right slots. Any other type
 * leaves all three buttons untouched.
 */
using UnityEngine;

using DRData;

public class DRQuestTypeSelector : MonoBehaviour
{
	[SerializeField]
	private EQuestType _type;
	[SerializeField]
	private UIButton _mainQuestBtn;
	[SerializeField]
	private UIButton _specialQuestBtn;
	[SerializeField]
	private UIButton _challengeQuestBtn;
	private Vector3 LEFT = new Vector3( -80, 3, 0 );
	private Vector3 RIGHT = new Vector3( 26, 3, 0 );
	private Vector3 HIDE = new Vector3( 0, 0, 0 );

	private void OnStartScene()
	{
		switch( _type )
		{
			case EQuestType.Main:
			{
				SetParams( _mainQuestBtn, HIDE );
				SetParams( _specialQuestBtn, LEFT );
				SetParams( _challengeQuestBtn, RIGHT );
				break;
			}
			case EQuestType.Special:
			{
				SetParams( _mainQuestBtn, LEFT );
				SetParams( _specialQuestBtn, HIDE );
				SetParams( _challengeQuestBtn, RIGHT );
				break;
			}
			case EQuestType.Challenge:
			{
				SetParams( _mainQuestBtn, LEFT );
				SetParams( _specialQuestBtn, RIGHT );
				SetParams( _challengeQuestBtn, HIDE );
				break;
			}
		}
	}

	private void SetParams( UIButton btn, Vector3 position )
	{
		// HIDE doubles as the hidden marker, so a button placed at the origin counts as hidden;
		// the position is written either way.
		bool isShow = position != HIDE;
		btn.enabled = isShow;
		btn.gameObject.SetActive( isShow );
		btn.transform.localPosition = position;
	}
}
