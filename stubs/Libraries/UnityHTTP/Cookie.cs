// Stand-in for UnityHTTP's Cookie (namespace HTTP): the access fields CookieAccessInfo copies.
namespace HTTP
{
	public class Cookie
	{
		public string domain;
		public string path;
		public bool secure;
		public bool scriptAccessible;
	}
}
