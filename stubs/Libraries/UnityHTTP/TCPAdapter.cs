// Stand-in for UnityHTTP's TCPAdapter (namespace HTTP): named only as TCPFactory's product; Request uses HttpClient.
namespace HTTP
{
	public abstract class TCPAdapter
	{
	}
}
