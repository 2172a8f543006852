// Stand-in for the Steam workshop servers and the Steam client's installed content: items kept as folders under STEAM_STANDIN_DIR, the signed-in user from STEAM_STANDIN_USER.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Steamworks
{
	/// <summary>One workshop item as the store keeps it (items/ID/item.json, with content/ and its preview file beside it). Users are kept by account id.</summary>
	internal class WorkshopItem
	{
		public ulong id;
		public ulong owner;
		public uint appId;
		public string title = "";
		public string description = "";
		public ERemoteStoragePublishedFileVisibility visibility = ERemoteStoragePublishedFileVisibility.k_ERemoteStoragePublishedFileVisibilityPrivate;
		public List<string> tags = new List<string>();
		public string metadata = "";
		public List<ulong> children = new List<ulong>();
		public List<uint> appDependencies = new List<uint>();
		public uint timeCreated;
		public uint timeUpdated;
		public int revision;
		public string previewFile;
		public Dictionary<uint, bool> votes = new Dictionary<uint, bool>();
		public List<uint> favourites = new List<uint>();
		public List<uint> subscribers = new List<uint>();
		public Dictionary<uint, int> installedRevisions = new Dictionary<uint, int>();
	}

	internal static class WorkshopStore
	{
		/// <summary>
		/// A fixed app id, which SteamUtils.GetAppID returns in this stub, unlike Steam, where
		/// GetAppID gives the id of the app that is actually running.
		/// </summary>
		public static readonly AppId_t appId = new AppId_t(1);

		public static string Root
		{
			get { return Directory.CreateDirectory(Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR") ?? Path.Combine(Path.GetTempPath(), "ProjectRome", "SteamStandIn")).FullName; }
		}

		/// <summary>The signed-in user's account id (STEAM_STANDIN_USER, default 1).</summary>
		public static uint CurrentAccount
		{
			get { return uint.TryParse(Environment.GetEnvironmentVariable("STEAM_STANDIN_USER"), out uint account) ? account : 1u; }
		}

		/// <summary>An individual account's 64-bit id (public universe, desktop instance).</summary>
		public static ulong ToSteamId(uint account)
		{
			return 0x0110000100000000ul | account;
		}

		public static uint Now
		{
			get { return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		public static string ItemDirectory(ulong id) { return Path.Combine(Root, "items", id.ToString()); }
		public static string ContentDirectory(ulong id) { return Path.Combine(ItemDirectory(id), "content"); }
		public static string InstallDirectory(uint account, ulong id) { return Path.Combine(Root, "installed", account.ToString(), id.ToString()); }

		public static WorkshopItem Load(ulong id)
		{
			string path = Path.Combine(ItemDirectory(id), "item.json");
			return File.Exists(path) ? JsonConvert.DeserializeObject<WorkshopItem>(File.ReadAllText(path)) : null;
		}

		public static void Save(WorkshopItem item)
		{
			Directory.CreateDirectory(ItemDirectory(item.id));
			File.WriteAllText(Path.Combine(ItemDirectory(item.id), "item.json"), JsonConvert.SerializeObject(item, Formatting.Indented));
		}

		public static List<WorkshopItem> All()
		{
			string itemsDir = Path.Combine(Root, "items");
			if (!Directory.Exists(itemsDir)) { return new List<WorkshopItem>(); }
			return Directory.GetDirectories(itemsDir).Select(dir => ulong.TryParse(Path.GetFileName(dir), out ulong id) ? Load(id) : null).Where(item => item != null).ToList();
		}

		/// <summary>A new item id; ids are never reused.</summary>
		public static ulong NextId()
		{
			string path = Path.Combine(Root, "last_id.txt");
			ulong id = (File.Exists(path) ? ulong.Parse(File.ReadAllText(path)) : 0) + 1;
			File.WriteAllText(path, id.ToString());
			return id;
		}

		public static void Delete(ulong id)
		{
			Directory.Delete(ItemDirectory(id), true);
			string installedDir = Path.Combine(Root, "installed");
			if (Directory.Exists(installedDir))
			{
				foreach (string userDir in Directory.GetDirectories(installedDir))
				{
					string dir = Path.Combine(userDir, id.ToString());
					if (Directory.Exists(dir)) { Directory.Delete(dir, true); }
				}
			}
		}

		/// <summary>Replaces target with a copy of source (with its subfolders); returns the bytes copied.</summary>
		public static ulong CopyDirectory(string source, string target)
		{
			if (Directory.Exists(target)) { Directory.Delete(target, true); }
			Directory.CreateDirectory(target);
			ulong bytes = 0;
			if (!Directory.Exists(source)) { return 0; }
			foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
			{
				Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(source, dir)));
			}
			foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
			{
				File.Copy(file, Path.Combine(target, Path.GetRelativePath(source, file)));
				bytes += (ulong)new FileInfo(file).Length;
			}
			return bytes;
		}

		public static ulong DirectorySize(string dir)
		{
			return Directory.Exists(dir) ? (ulong)Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length) : 0;
		}
	}
}
