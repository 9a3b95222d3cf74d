// Stand-in for JeffWilcox.Utilities.Silverlight's MD5 helper, handing on to System.Security.Cryptography.MD5.
using System.Text;

namespace JeffWilcox.Utilities.Silverlight
{
	public static class MD5
	{
		public static string GetMd5String(string source)
		{
			byte[] hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(source));
			return System.Convert.ToHexString(hash).ToLowerInvariant();
		}
	}
}
