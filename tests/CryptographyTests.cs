using System;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Xunit;

// The game's own cryptography helpers that no scene calls: AppEncryption, aeCryptography.aeAES, AppBase64Encode.
public class CryptographyTests : IDisposable
{
	private readonly GameSession m_game = new GameSession();

	public void Dispose() { m_game.Dispose(); }

	[Fact]
	public void AppEncryptionGivesTheTextBackOnlyForItsPassword()
	{
		string encrypted = m_game.Invoke("AppEncryption", "EncryptString", "水瀬 湊:WG0000000001", "pass");
		Assert.NotEqual("水瀬 湊:WG0000000001", encrypted);
		Assert.Equal("水瀬 湊:WG0000000001", (string)m_game.Invoke("AppEncryption", "DecryptString", encrypted, "pass"));
		// the same text twice under the same password gives two ciphertexts (a new IV each time)
		string again = m_game.Invoke("AppEncryption", "EncryptString", "水瀬 湊:WG0000000001", "pass");
		Assert.NotEqual(encrypted, again);
		Assert.Equal("水瀬 湊:WG0000000001", (string)m_game.Invoke("AppEncryption", "DecryptString", again, "pass"));
		// another password fails on the padding, or (seldom, as the IV is random) gives other bytes
		string other = null;
		try
		{
			other = m_game.Invoke("AppEncryption", "DecryptString", encrypted, "other");
		}
		catch (TargetInvocationException wrong)
		{
			Assert.IsAssignableFrom<CryptographicException>(wrong.InnerException);
		}
		Assert.NotEqual("水瀬 湊:WG0000000001", other);
	}

	[Fact]
	public void AesPadsWithZerosToItsBlocksAndDecryptsThemBack()
	{
		byte[] data = Encoding.UTF8.GetBytes("water girl"), iv = new byte[16];
		byte[] encrypted = m_game.Invoke("aeCryptography.aeAES", "Encrypt", data, "0123456789abcdef", iv, 128, 128, PaddingMode.Zeros, CipherMode.CBC);
		Assert.Equal(16, encrypted.Length);
		byte[] decrypted = m_game.Invoke("aeCryptography.aeAES", "Decrypt", encrypted, "0123456789abcdef", iv, 128, 128, PaddingMode.Zeros, CipherMode.CBC);
		Assert.Equal(data.Concat(new byte[6]), decrypted);
	}

	[Fact]
	public void Base64CarriesUtf8TextBothWays()
	{
		string base64 = m_game.Invoke("AppBase64Encode", "ToBase64", "水瀬");
		Assert.Equal("5rC054Cs", base64);
		Assert.Equal("水瀬", (string)m_game.Invoke("AppBase64Encode", "FromBase64", base64));
	}
}
