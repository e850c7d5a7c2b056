/*
 * Fills the item acquisition screen from the unit or equipment stored in DRTemporaryGameData and
 * picks a sound-effect id from its rank or rarity. On skip, it stops that sound and runs the
 * stored scene-change callback.
 */
using UnityEngine;

/// <summary>
/// アイテム入手画面のシーンに置き、
/// アイテム入手画面に表示する情報の取得、コンポーネントの設定、SEの再生、
/// シーン遷移を操作するためのクラス.
/// </summary>
public class DRItemAcquisitionSceneManager : MonoBehaviour
{
	// 表示する情報を設定するコンポーネント.
	[SerializeField]
	private DRPlayerUnitBaseObserver	refPlayerUnitBaseObserver;
	[SerializeField]
	private DREquipmentObserver			refEquipmentObserver;

	// 再生するSEを管理するコンポーネント.
	[SerializeField]
	private DRPlaySEFromId				refPlaySE;

	//このシーンで再生したSEのId.
	private int							playSEId;



	void OnStartScene()
	{
		// A stored unit takes priority, and the equipment is read only when the unit is null. The
		// id is one less than the rank or rarity, so rank 1 maps to id 0 and rarity 4 maps to id
		// 3.
		if(DRTemporaryGameData.ItemAcquisitionSceneData.PlayerUnitBase != null)
		{
			//プレイヤーユニットがあれば、それをコンポーネントに設定.
			refPlayerUnitBaseObserver.Content = DRTemporaryGameData.ItemAcquisitionSceneData.PlayerUnitBase;
			//ランクに応じたSEのIdを設定.
			playSEId	= refPlayerUnitBaseObserver.Content.Rank - 1;
		}
		else
		{
			//武器があれば、それをコンポーネントに設定.
			refEquipmentObserver.Content = DRTemporaryGameData.ItemAcquisitionSceneData.Equipment;
			//レアリティに応じたSEのIdを設定.
			playSEId	= refEquipmentObserver.Content.Rarity - 1;

		}
	}

	/// <summary>
	/// シーンをスキップ要求された際に呼ばれる関数.
	/// 何かの理由で、本シーンをスキップする際に呼ばれる関数.
	/// </summary>
	public void OnSceneSkip()
	{
		refPlaySE.Stop(playSEId, SysSound.FadeTimeType.Short);
		ChangeNextScene();
	}



	/// <summary>
	/// 次のシーンに遷移する.
	/// </summary>
	private	void ChangeNextScene()
	{
		DRTemporaryGameData.ItemAcquisitionSceneData.ChangeSceneFunc();
	}
}
