namespace DRData
{
	/// <summary>
	/// Column positions in the rows that DRDataEconomyManager reads from user_tickets (SELECT id , ticket_id).
	/// </summary>
	public enum EDataUserTicketPosition
	{
		ID = 0,
		TicketID = 1,
	}
}
