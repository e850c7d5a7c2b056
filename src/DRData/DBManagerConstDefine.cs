namespace DRData
{
	/// <summary>
	/// Names of the database tables that the equipment data reads and writes.
	/// </summary>
	public static class DBManagerConstDefine
	{
		public const string TABLE_USERS = "users";
		public const string TABLE_EQUIPMENTS = "equipments";
		public const string TABLE_USER_EQUIPMENTS = "user_equipments";
		public const string TABLE_USER_EQUIPMENT_RECORDS = "user_equipment_records";
	}
}
