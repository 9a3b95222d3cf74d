// Stand-in for UnityHTTP's Response (namespace HTTP): the status code and body of a finished Request.
namespace HTTP
{
	public class Response
	{
		public int status;
		public byte[] bytes;

		public Response(int status, byte[] bytes)
		{
			this.status = status;
			this.bytes = bytes;
		}
	}
}
