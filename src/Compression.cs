/*
 * Turns gzip-compressed response bytes into text. The bytes are wrapped in a memory stream,
 * decompressed as they are read, and read to the end as UTF-8.
 */
using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// gzip で圧縮されたレスポンスの展開
/// </summary>
public static class Compression
{
	public static string GzipDecompress(byte[] bytes)
	{
		using (MemoryStream input = new MemoryStream(bytes))
		using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
		using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
		{
			return reader.ReadToEnd();
		}
	}
}
