/*
 * Holds three stat parameter managers; the virtual Update does nothing until a subclass overrides
 * it.
 */
using UnityEngine;

public class DRUnitDataDetailBase : MonoBehaviour
{
	public DRUnitParamterUIManager RefHpData;
	public DRUnitParamterUIManager RefAttackPowerData;
	public DRUnitParamterUIManager RefRecoveryData;

    protected virtual void Update()
    {
    }
}
