/*
 * Checks that RC2EncryptDecrypt round-trips bytes and text between separate instances built from
 * the same key string, and that null or empty input yields an empty array.
 */
using Xunit;

public class RC2EncryptDecryptTests
{
	[Fact]
	public void BytesComeBackWithAFreshInstanceOfTheSameKey()
	{
		byte[] l_Plain = { 0, 1, 2, 200, 255, 42, 42, 42 };
		byte[] l_Cipher = new RC2EncryptDecrypt("secret key").encrypt(l_Plain);
		Assert.NotEqual(l_Plain, l_Cipher);
		Assert.Equal(l_Plain, new RC2EncryptDecrypt("secret key").decrypt(l_Cipher));
		// A different key must not give back the plain bytes, so the output depends on the key and
		// not only on the instance.
		Assert.NotEqual(l_Plain, new RC2EncryptDecrypt("other key").decrypt(l_Cipher));

		string l_CipherText = new RC2EncryptDecrypt("secret key").encryptToString("Hello, world! 12345");
		// The string form carries characters above 127, so it is not plain ASCII text.
		Assert.Contains(l_CipherText, c => c > 127);
		Assert.Equal("Hello, world! 12345", new RC2EncryptDecrypt("secret key").decryptToString(l_CipherText));
	}

	[Fact]
	public void NullOrEmptyInputGivesAnEmptyArray()
	{
		RC2EncryptDecrypt l_Cipher = new RC2EncryptDecrypt("k");
		Assert.Empty(l_Cipher.encrypt((byte[])null));
		Assert.Empty(l_Cipher.encrypt(new byte[0]));
		Assert.Empty(l_Cipher.decrypt((byte[])null));
		// The string overload of decrypt also returns an empty array for an empty string.
		Assert.Empty(l_Cipher.decrypt(""));
	}
}
