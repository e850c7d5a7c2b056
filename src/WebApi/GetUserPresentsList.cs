/*
 * Parses the present-list reply, whose "data" object holds two sections, "present" and "yell",
 * each with its own item strings and its own "total" count, plus a top-level array of
 * collaboration serial codes. Each serial code becomes a SerialCode through Helper.ParseArray,
 * which calls its IDictionary constructor.
 */
using System;
using System.Collections;

namespace WebApi
{
	public class GetUserPresentsList : HttpResponse
	{
		public class SerialCode
		{
			public long collabo_id;
			public string store_url;
			public string url_scheme;
			public string package_name;
			public string title;
			public string content;
			public DateTime expire_at;
			public string serial_code;
			public int font_size;

			public SerialCode(IDictionary dic)
			{
				Helper.Parse(dic, "collabo_id", out this.collabo_id);
				Helper.Parse(dic, "store_url", out this.store_url);
				Helper.Parse(dic, "url_scheme", out this.url_scheme);
				Helper.Parse(dic, "package_name", out this.package_name);
				Helper.Parse(dic, "title", out this.title);
				Helper.Parse(dic, "content", out this.content);
				// Convert.ChangeType turns a string value into DateTime using the current
				// culture's date rules; a null value throws.
				Helper.Parse(dic, "expire_at", out this.expire_at);
				Helper.Parse(dic, "serial_code", out this.serial_code);
				Helper.Parse(dic, "font_size", out this.font_size);
			}
		}

		public string[] user_presents;
		public string[] yell_items;
		public SerialCode[] user_collabo_serial_codes;
		public int user_presents_total;
		public int yell_items_total;

		public GetUserPresentsList(IDictionary dic) : base(dic)
		{
			IDictionary key		= Helper.Cast<IDictionary>(dic, "data");
			// Both sub-objects are cast without a check, so each section must be present for the
			// reads below.
			IDictionary present = Helper.Cast<IDictionary>(key, "present");
			IDictionary yell	= Helper.Cast<IDictionary>(key, "yell");
		
			this.user_presents = Helper.ParseArrayString(present, "user_presents");
			this.yell_items = Helper.ParseArrayString(yell, "yell_items");

			this.user_collabo_serial_codes = Helper.ParseArray<SerialCode>(key, "user_collabo_serial_codes");

			// Both sections name their count "total", so each is read from its own sub-dictionary
			// into a separate field.
			Helper.Parse(present, "total", out this.user_presents_total);
			Helper.Parse(yell, "total", out this.yell_items_total);
		}
	}
}
