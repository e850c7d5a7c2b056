/*
 * Declares a callback whose onResult receives a result of the constrained type R.
 */
using UnityEngine;
namespace Com.Google.Android.Gms.Common.Api
{
	public interface ResultCallback<R> where R : global::Com.Google.Android.Gms.Common.Api.Result
	{
		void onResult( R arg_Result_1 );
	}
}
