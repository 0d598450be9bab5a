/*
 * Decodes base64 text to bytes, then reads them as UTF-16 little-endian.
 */
using System;

internal class StringHelper
{
	internal static string DecodeBase64Unicode(string m)
	{
		byte[] bytes = Convert.FromBase64String(m);
		return System.Text.Encoding.Unicode.GetString(bytes, 0, bytes.Length);
	}
}
