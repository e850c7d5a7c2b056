namespace WebApi
{
	/// <summary>
	/// HTTP method of a request; HttpRequest.Build sends its name as the "_method" field.
	/// </summary>
	public enum RequestMethod
	{
		get,
		post,
		put,
		delete,
	}
}
