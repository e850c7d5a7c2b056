/*
 * Links the three components of one dropped item so callers can use a single object. NotifyHit
 * passes the catching player to ItemCreate.Catch and then ItemInfluence.Catch, and SettingHoming
 * forwards to the movement component. Set must run first.
 */
using UnityEngine;

public class DRItemObserver : MonoBehaviour
{
	public long ID { get; private set; }

	public DRConstant.ItemType ItemType { get; private set; }

	public DRItemMoveComp ItemMove { get; private set; }

	public DRItemCreateComp ItemCreate { get; private set; }

	public DRItemInfluenceComp ItemInfluence { get; private set; }

	public void SettingHoming()
	{
		ItemMove.SettingHoming();
	}

	public void NotifyHit(DRPlayerCtrl playerCtrl)
	{
		ItemCreate.Catch(playerCtrl);
		ItemInfluence.Catch(playerCtrl);
	}

	public void Set(DRItemMoveComp move, DRItemCreateComp create, DRItemInfluenceComp influence)
	{
		ItemMove = move;
		ItemCreate = create;
		ItemInfluence = influence;
	}
}
