/*
 * Pairs a winner's display name with the player unit base that the unit manager returns for the
 * given base unit ID.
 */
namespace DRData
{
    public class DRGachaWinner
    {
        public string UserName { get; private set; }
        public DRDataPlayerUnitBase GotUnit { get; private set; }

        public DRGachaWinner(string userName, long baseUnitId)
        {
            UserName = userName;
            GotUnit = DRDataManager.Instance.UnitManager.GetPlayerUnitBase (baseUnitId);
        }
    }
}
