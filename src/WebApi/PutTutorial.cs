/*
 * Holds the reply to a tutorial step, declared with the post method: the progress id, an end time
 * and gold as a string.
 */
using System;
using System.Collections;

namespace WebApi
{
	public class PutTutorial : HttpResponse
	{
		public const RequestMethod method = RequestMethod.post;
		//------- Columns -------
		//進捗を示すID
		public int	progress;
		//チュートリアル終了日時
		public DateTime? tutorial_ended_at;
		//購入数(文字列)
		public string gold_amount;

		//------- Methods -------
		public PutTutorial(IDictionary dic) : base (dic)
		{
			IDictionary data = Helper.Cast<IDictionary>(dic, "data");

			Helper.Parse(data, "progress", out this.progress, true);
			Helper.Parse(data, "gold_amount", out this.gold_amount, true);
			// A missing "tutorial_ended_at" key sets the end time to null explicitly.
			if (data.Contains("tutorial_ended_at")){
				Helper.ParseNullable<DateTime>(data, "tutorial_ended_at", out this.tutorial_ended_at);
			} else {
				tutorial_ended_at = null;
			}
		}
	}
}
