/*
 * Parses the reply to a free gacha draw: updated user, unit, equipment, record, ticket, present
 * and gacha data, the time of the last free draw and the per-gacha display counts. user_tickets
 * and last_drew_free_gacha_at are read with ParseNullable and stay null when the reply holds null;
 * the arrays must be present.
 */
using WebApi.Common;
using System;
using System.Collections;

namespace WebApi
{
	public class PostGachaFreeResult : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		/// <summary>
		/// Same shape as GetUser.DisplayGachasCount, but these counts are only parsed here, not
		/// copied into DRTemporaryGameData.
		/// </summary>
		public class DisplayGachasCount
		{
			public long id;
			public int singleCount;
			public int multipleCount;

			public DisplayGachasCount(IDictionary data)
			{
				Helper.Parse(data, "id", out this.id);
				Helper.Parse(data, "single_count", out this.singleCount);
				Helper.Parse(data, "multiple_count", out this.multipleCount);
			}
		}

		public string users;
		public string[] user_units;
		public string[] user_equipments;
		/// <summary>
		/// A single string here, unlike the string[] user_tickets of GetUser.
		/// </summary>
		public string user_tickets;
		public string[] user_unit_records;
		public string[] user_equipment_records;
		public string[] user_presents;
		public DateTime? last_drew_free_gacha_at;
		public string user_gachas;
		public DisplayGachasCount[] display_gachas_count;

		public PostGachaFreeResult(IDictionary dic) : base(dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");
			Helper.Parse(data, "users", out this.users);
			this.user_units = Helper.ParseArrayString(data, "user_units");
			this.user_equipments = Helper.ParseArrayString(data, "user_equipments");
			Helper.ParseNullable(data, "user_tickets", out this.user_tickets);
			this.user_unit_records = Helper.ParseArrayString(data, "user_unit_records");
			this.user_equipment_records = Helper.ParseArrayString(data, "user_equipment_records");
			this.user_presents = Helper.ParseArrayString(data, "user_presents");
			// A null value gives a null DateTime?; a string value is converted to DateTime with
			// the current culture.
			Helper.ParseNullable(data, "last_drew_free_gacha_at", out this.last_drew_free_gacha_at);
			Helper.Parse(data, "user_gachas", out this.user_gachas);
			this.display_gachas_count = Helper.ParseArray<DisplayGachasCount>(data, "display_gachas_count");
		}
	}
}
