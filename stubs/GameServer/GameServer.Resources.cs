// Stands in for the game's server: the resource host. The manifest (a/Manif.dat) lists every file of the resource folder, and each file is served at its path in the folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;

namespace GameServerStandIn
{
	public partial class GameServer
	{
		readonly string downloadFolder;

		/// <summary>
		/// A GET of the resource host: the manifest, or a file of the resource folder. False when the path is neither.
		/// </summary>
		bool ServeResource(HttpListenerContext ctx, string path)
		{
			if (path.EndsWith("/Manif.dat"))
			{
				Reply(ctx, 200, Serialize(new Dictionary<string, object> { { "data", Manifest() } }));
				return true;
			}
			if (downloadFolder == null) return false;
			string root = Path.GetFullPath(downloadFolder) + Path.DirectorySeparatorChar;
			string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path)));
			if (!file.StartsWith(root, StringComparison.Ordinal) || !File.Exists(file)) return false;
			Reply(ctx, 200, File.ReadAllBytes(file), "application/octet-stream");
			return true;
		}

		/// <summary>
		/// What DRResourceUpdateCheck reads under "data": each file's path in the folder, with its hash ("assetPath") and its size in bytes.
		/// </summary>
		Dictionary<string, object> Manifest()
		{
			var files = new Dictionary<string, object>();
			if (downloadFolder == null || !Directory.Exists(downloadFolder)) return files;
			foreach (string file in Directory.GetFiles(downloadFolder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				byte[] bytes = File.ReadAllBytes(file);
				files[Path.GetRelativePath(downloadFolder, file).Replace(Path.DirectorySeparatorChar, '/')] = new Dictionary<string, object> {
					{ "assetPath", Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant() }, { "size", bytes.Length } };
			}
			return files;
		}
	}
}
