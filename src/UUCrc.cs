/// <summary>
/// CRC-32 (IEEE 802.3, the zip and PNG checksum).
/// </summary>
public static class UUCrc
{
	private static uint[] s_table;

	public static uint Get(byte[] bytes)
	{
		// The table is built on the first call, passing each index through eight shift-and-xor
		// rounds, and is reused afterwards.
		if (s_table == null) {
			var table = new uint[256];
			for (uint i = 0; i < 256; i++) {
				uint c = i;
				for (int k = 0; k < 8; k++) {
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				table[i] = c;
			}
			s_table = table;
		}
		// The register starts with all bits set and is inverted at the end, so an empty array
		// gives 0.
		uint crc = 0xFFFFFFFFu;
		foreach (byte b in bytes) {
			crc = s_table[(crc ^ b) & 0xFF] ^ (crc >> 8);
		}
		return crc ^ 0xFFFFFFFFu;
	}
}
