// Stand-in for the game's server: undoes the protocol's AES (CryptAES's own key and IV, as the client
// uses them: HttpBehaviour passes no keys of its own). Path A (server.do): the body is encrypted where
// the call's er is set, the reply goes back plain. Path B (F + cmd): every caller sets er and dr.
using System.Security.Cryptography;

public sealed partial class GameServer
{
	partial void Undo(ref byte[] body, bool pathB)
	{
		try
		{
			body = CryptAES.AESDecrypt(body, CryptAES.Key, CryptAES.IV);
		}
		catch (CryptographicException)
		{
			if (pathB)
				throw;
		}
	}

	partial void Encode(ref byte[] body, bool pathB)
	{
		if (pathB)
			body = CryptAES.AESEncrypt(body);
	}
}
