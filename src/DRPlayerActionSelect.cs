/*
 * Shows or hides a player's attack and skill buttons through the Enabled setter. On the first
 * enable after Start or a scene finish, it also copies the player's skill settings onto the skill
 * button. Start looks up the player controller that the setter reads, so Enabled must not be set
 * true before Start has run.
 */
using UnityEngine;

/**
 * プレイヤーの行動を選択するUI
 **/
public class DRPlayerActionSelect : MonoBehaviour {
	public GameObject RefPlayerObj;
	public GameObject RefButtonAttack;
	public DRUIPlayerSkillButton RefButtonSkill;

	private bool _enabled;
	private DRPlayerCtrl _playerCtrl;

	private bool _initialized;

	public bool Enabled
	{
		get{
			return _enabled;
		}
		set{
			_enabled = value;
			if (_enabled) {
				// This runs once until OnFinishScene clears the flag, so the skill button is set
				// up again for the next scene.
				if(_initialized == false){
					RefButtonSkill.ActiveSkillAction = _playerCtrl.SkillData == null ? null : _playerCtrl.SkillData.Action;
					RefButtonSkill.IsComboSkill = _playerCtrl.SkillData == null ? false : _playerCtrl.SkillData.IsComboSkill();

					if(_playerCtrl.SkillData != null){
						// ランダムスキルのアイコン設定
						if( _playerCtrl.SkillData.IsRandomSkill() ){
							RefButtonSkill.SetIconOfRandomSkill();
						}
					}
					_initialized = true;
				}

				// The buttons appear only while the recover state is Stop, and the skill button
				// also needs CanUseSkill to pass.
				bool bRecoverState = ( _playerCtrl.ActiveTimeRecoverState == DRPlayerCtrl.EActiveTimerRecoverState.Stop );
				bool bOnSkill = bRecoverState && _playerCtrl.CanUseSkill();

				RefButtonAttack.SetActive(bRecoverState);
				RefButtonSkill.gameObject.SetActive(bOnSkill);
				RefButtonSkill.StartScale();
			} else {
				RefButtonAttack.SetActive(false);
				RefButtonSkill.gameObject.SetActive(false);
			}
		}
	}

	// スキルアイコンにカウンターアイコンを表示する
	public void ShowSkillCounterIcon()
	{
		// スキルアイコンにカウンターアイコンを表示する
		RefButtonSkill.ShowSkillCounterIcon();
	}

	void Start () {
		_playerCtrl = RefPlayerObj.GetComponent<DRPlayerCtrl>();
		Enabled = false;
	}

	void Update () {

		if( DRPhaseManager.Inst == null ) {
			return;
		}
	}

	void OnFinishScene(){
		_initialized = false;
	}
}
