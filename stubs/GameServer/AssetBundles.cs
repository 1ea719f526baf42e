// Stands in for the game's server: the asset-bundle packs it lists and serves (`GET /assetbundle/<category>/<name>.uupk`), built from data/misc.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private readonly Dictionary<string, byte[]> _packs = new Dictionary<string, byte[]>();
		private JsonArray _packList;
		
		/// <summary>
		/// Builds each pack of misc.json's assetBundles.packs as the game's UUResources reads it:
		/// entries [int32 name length][UTF-8 name][int32 data length][data], its CRC-32, and its
		/// manifest (the AssetBundlePack JSON, gzip, Base64); the bundles hold placeholder bytes.
		/// </summary>
		private void BuildPacks()
		{
			JsonObject bundles = M("misc")["assetBundles"].AsObject();
			int includeNumber = ToInt(bundles["latestIncludeNumber"]);
			string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
			_packList = new JsonArray();
			
			foreach (JsonNode pack in bundles["packs"]?.AsArray() ?? new JsonArray())
			{
				string category = (string)pack["category"], name = (string)pack["name"] + ".uupk";
				MemoryStream bytes = new MemoryStream();
				JsonArray manifests = new JsonArray();
				
				foreach (JsonNode bundle in pack["bundles"].AsArray())
				{
					byte[] nameBytes = Encoding.UTF8.GetBytes((string)bundle);
					byte[] data = Encoding.UTF8.GetBytes("stand-in asset bundle " + (string)bundle);
					bytes.Write(BitConverter.GetBytes(nameBytes.Length));
					bytes.Write(nameBytes);
					bytes.Write(BitConverter.GetBytes(data.Length));
					bytes.Write(data);
					manifests.Add(O("crc", (long)Crc(data), "size", data.Length, "lastUpdateTime", time, "assetBundleName", (string)bundle, "mainAssetName", (string)bundle, "version", includeNumber));
				}
				
				byte[] packBytes = bytes.ToArray();
				JsonObject manifest = O("crc", (long)Crc(packBytes), "size", packBytes.Length, "lastUpdateTime", time, "name", name, "groupName", category, "assetBundleManifests", manifests);
				MemoryStream compressed = new MemoryStream();
				
				using (GZipStream gzip = new GZipStream(compressed, CompressionLevel.Optimal))
				{
					gzip.Write(Encoding.UTF8.GetBytes(manifest.ToJsonString()));
				}
				
				_packs[category + "/" + name] = packBytes;
				_packList.Add(O("path", "assetbundle/" + category + "/" + name, "includeNumber", includeNumber, "filename", name + ".uuma",
					"manifest", Convert.ToBase64String(compressed.ToArray()), "category", category));
			}
		}
		
		/// <summary>AssetBundle/List: the packs with their download addresses on this server.</summary>
		private JsonNode AssetBundleList()
		{
			return O("latestIncludeNumber", M("misc")["assetBundles"]["latestIncludeNumber"], "list", _packList.Select(p =>
			{
				JsonObject o = Clone(p);
				o["path"] = baseUrl + (string)p["path"];
				return (JsonNode)o;
			}));
		}
		
		private static uint Crc(byte[] bytes)
		{
			uint crc = 0xFFFFFFFFu;
			
			foreach (byte b in bytes)
			{
				crc ^= b;
				
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			
			return crc ^ 0xFFFFFFFFu;
		}
	}
}
