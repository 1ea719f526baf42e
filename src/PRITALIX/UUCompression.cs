/*
 * Compresses bytes or UTF-8 text into a GZip byte array and expands it back. The string overloads
 * only add UTF-8 encoding or decoding around the byte versions, so Compress(string) pairs with
 * DecompressString.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

namespace PRITALIX
{
	/// <summary>
	/// GZip compression of bytes and of UTF-8 strings.
	/// </summary>
	public static class UUCompression
	{
		public static byte[] Compress(string text)
		{
			return Compress(Encoding.UTF8.GetBytes(text));
		}

		public static byte[] Compress(byte[] bytes)
		{
			using (var output = new MemoryStream())
			{
				using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
				{
					gzip.Write(bytes, 0, bytes.Length);
				}
				// Runs after the GZipStream is disposed, because disposing it writes the final
				// block and footer into output; reading output earlier would give an incomplete
				// archive.
				return output.ToArray();
			}
		}

		public static byte[] Decompress(byte[] bytes)
		{
			using (var gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
			using (var output = new MemoryStream())
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}

		public static string DecompressString(byte[] bytes)
		{
			return Encoding.UTF8.GetString(Decompress(bytes));
		}
	}
}
