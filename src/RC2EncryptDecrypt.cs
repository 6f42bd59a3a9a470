/*
 * Implements an RC4-style stream cipher. makeKey runs the key schedule over a 256-entry
 * permutation, and crypt steps x and y through that permutation to produce keystream bytes, which
 * it XORs into a copy of the input. Because XOR is its own inverse, encrypt and decrypt call the
 * same routine, and the string overloads convert through Latin-1 first. The permutation and the x
 * and y positions persist between calls, so decrypting needs an instance built with the same key
 * and given the same byte counts in the same order.
 */
using System;
using System.Text;

public class RC2EncryptDecrypt
{
	private int m_KeyX;
	private int m_KeyY;
	/// <summary>
	/// Holds a permutation of 0–255 in chars; makeKey builds it and each crypt call keeps shuffling
	/// it.
	/// </summary>
	private char[] m_State = new char[256];
	// Latin-1 maps each byte 0-255 to one character and back, so ciphertext strings keep bytes
	// above 127.
	private System.Text.Encoding m_TextConverter = System.Text.Encoding.GetEncoding("iso-8859-1");
	
	public RC2EncryptDecrypt(string a_Key)
	{
		makeKey(a_Key);
	}
	
	private byte[] crypt(byte[] a_Text)
	{
		int x = m_KeyX;
		int y = m_KeyY;
		
		byte[] l_Cipher = new byte[a_Text.Length];
		// Works on a copy, so the caller's array is left unchanged.
		Array.Copy(a_Text, 0, l_Cipher, 0, l_Cipher.Length);
		
		for (int i = 0; i < a_Text.Length; i++)
		{
			x = (x + 1) % 256;
			y = (m_State[x] + y) % 256;
			
			////////////////
			// Swap state values
			swapStateValues(x, y); 
			/////////////////
			
			int xorIndex = (m_State[x] + m_State[y]) % 256;
			l_Cipher[i] ^= (byte)m_State[xorIndex];
		}
		// Saving x and y makes the next call continue the keystream instead of restarting it.
		m_KeyX = x;
		m_KeyY = y;
		
		return l_Cipher;
	}
	
	/////////////// CONVERSION STUFF //////////////
	public string convertToString(byte[] a_Bytes)
	{
		return m_TextConverter.GetString(a_Bytes);
	}
	
	public byte[] convertToBytes(string a_String)
	{
		return m_TextConverter.GetBytes(a_String);
	}
	

	
	
	///////////////// DECRYPTION STUFF //////////////
	public string decryptToString(byte[] a_Ciphertext)
	{
		return convertToString(decrypt(a_Ciphertext));
	}
	
	public string decryptToString(string a_Ciphertext)
	{
		return convertToString(decrypt(convertToBytes(a_Ciphertext)));
	}
	
	public byte[] decrypt(string a_Ciphertext)
	{
		return decrypt(convertToBytes(a_Ciphertext));
	}
	
	public byte[] decrypt(byte[] a_Ciphertext)
	{
		// Null or empty input returns an empty array and does not advance the keystream.
		byte[] l_Plaintext = new byte[0];
		if ((a_Ciphertext != null) && (a_Ciphertext.Length > 0))
		{
			l_Plaintext = crypt(a_Ciphertext);
		}
		return l_Plaintext;
	}
	
	/////////////////////// ENCRYPTION STUFF ////////
	public string encryptToString(byte[] a_Plaintext)
	{
		return convertToString(encrypt(a_Plaintext));
	}
	
	public string encryptToString(string a_Plaintext)
	{
		return convertToString(encrypt(convertToBytes(a_Plaintext)));
	}
	
	public byte[] encrypt(string a_Plaintext)
	{
		return encrypt(convertToBytes(a_Plaintext));
	}
	
	public byte[] encrypt(byte[] a_Plaintext)
	{
		byte[] l_Ciphertext = new byte[0];
		if ((a_Plaintext != null) && (a_Plaintext.Length > 0))
		{
			l_Ciphertext = crypt(a_Plaintext);
		}
		return l_Ciphertext;
	}
	
	//////////////// KEY STUFF ///////////////
	private void makeKey(string a_Key)
	{
		int index1 = 0;
		int index2 = 0;
		int tmp = 0;
		m_KeyX = 0;
		m_KeyY = 0;
		
		int l_KeyLength = a_Key.Length;
		char[] l_KeyCharacters = a_Key.ToCharArray();
		
		/* Create initial values for state array */
		for (index1 = 0; index1 < m_State.Length; index1++)
		{
			m_State[index1] = (char)index1;
		}
		
		/* Using key characters as a seed source, create state array     */
		for (index1 = 0; index1 < m_State.Length; index1++)
		{
			// Key characters are used as char codes modulo 256. An empty key throws
			// IndexOutOfRangeException at the first lookup.
			tmp = (l_KeyCharacters[index2] + m_State[index1] + tmp) % 256;

			swapStateValues(index1, tmp);
			
			index2 = (index2 + 1) % l_KeyLength;
		}
	}
	
	private void swapStateValues(int index1, int index2)
	{
		char tmp = m_State[index1];
		m_State[index1] = m_State[index2];
		m_State[index2] = tmp;
	}
}
