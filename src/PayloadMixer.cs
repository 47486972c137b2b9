using System;

internal static class PayloadMixer
{
	/// <summary>
	/// Mixes a set of bytes in place, keyed by the prefix.
	/// </summary>
	/// <param name="prefix">3 bytes that give the key and the seed.</param>
	/// <param name="data">data to mix, changed in place</param>
	/// <returns>the mixed data array</returns>
	public static byte[] MixBytes(byte[] prefix, byte[] data)
	{
		// prefix must hold at least 3 bytes; data may be empty and is then returned unchanged.
		byte key = prefix[1];
		int cLen = data.Length;
		byte z0 = (byte)((cLen + 11) ^ (key + 7));
		uint x = (uint)prefix[0] | (((uint)(prefix[2])) << 8);
		x = x + (((uint)z0) << 3);
		UInt16 sM = 0;
		for (var i = 0; i < cLen; i++)
		{
			// Each generator step yields 16 bits, used as two key bytes for an even and the
			// following odd index.
			if ((i & 1) == 0)
			{
				// x = x*214013+2531011, keystream from the upper 16 bits
				x = x * 214013u + 2531011u;
				sM = (UInt16)(x >> 16);
			}

			byte aux = (byte)sM;
			sM = (UInt16)(sM >> 8);

			// combine the byte with the plainbyte
			byte pByte = data[i];
			data[i] = (byte)(pByte ^ (byte)(key) ^ (byte)(z0 + 3) ^ aux);
			// The next byte depends on the previous input byte, so bytes must be processed in
			// order from the start.
			z0 = pByte;
		}
		return data;
	}
}
