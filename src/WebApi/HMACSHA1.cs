using System.Text;

namespace WebApi
{
	/// <summary>
	/// Request signature: HMAC-SHA1 of the message with the API key, as lower-case hex.
	/// </summary>
	public static class HMACSHA1
	{
		public static string createCode(string message)
		{
			using (var hmac = new System.Security.Cryptography.HMACSHA1(Encoding.UTF8.GetBytes(Crypto.key)))
			{
				byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(message));
				StringBuilder sb = new StringBuilder(hash.Length * 2);
				foreach (byte b in hash)
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}
	}
}
