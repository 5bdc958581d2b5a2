using System.Collections.Generic;
using NortaTec.Adventures.Data.AdventureModels;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;

/// <summary>
/// Keeps one IpAssetIndex per IP and the asset groups built on them, keyed by IP and group tag,
/// so every caller asking for the same group gets the same instance and its status.
/// </summary>
public class AssetCache : IAssetCache
{
	public const string IpConfigurationGroupTag = "ipConfiguration";

	/// <summary>
	/// The files LoadCoreData reads from the IP's Metadata folder.
	/// </summary>
	public static readonly string[] CoreMetadataFiles =
	{
		"StyleConfiguration.lua", "CharacterTypes.lua", "CharacterRaces.lua", "Genders.lua",
		"HeroPortraits.lua", "LookupTables.lua", "GlobalAchievements.lua"
	};

	private readonly Dictionary<string, IpAssetIndex> m_ipIndexes = new Dictionary<string, IpAssetIndex>();
	private readonly Dictionary<string, CacheAssetGroup> m_groups = new Dictionary<string, CacheAssetGroup>();

	public void Intialize()
	{
		lock (m_ipIndexes)
		{
			m_ipIndexes.Clear();
			m_groups.Clear();
		}
	}

	public IpAssetIndex GetOrAddIpIndex(string ipId)
	{
		lock (m_ipIndexes)
		{
			IpAssetIndex ipIndex;
			if (!m_ipIndexes.TryGetValue(ipId, out ipIndex))
			{
				ipIndex = new IpAssetIndex(ipId);
				m_ipIndexes.Add(ipId, ipIndex);
			}
			return ipIndex;
		}
	}

	public CacheAssetGroup GetOrAddAssetGroup(string groupTag, string ipId)
	{
		lock (m_ipIndexes)
		{
			var key = ipId + "/" + groupTag;
			CacheAssetGroup group;
			if (!m_groups.TryGetValue(key, out group))
			{
				group = new CacheAssetGroup(GetOrAddIpIndex(ipId)) { IpId = ipId, GroupTag = groupTag };
				m_groups.Add(key, group);
			}
			return group;
		}
	}

	/// <summary>
	/// The IP's core metadata files and its default characters.
	/// </summary>
	public CacheAssetGroup GetOrAddAssetGroup(IpConfiguration ipConfiguration)
	{
		var group = GetOrAddAssetGroup(IpConfigurationGroupTag, ipConfiguration.IpId);
		foreach (var file in CoreMetadataFiles)
		{
			group.AddAsset(file, AssetType.ContentMetadata);
		}
		if (ipConfiguration.DefaultCharacterIds != null)
		{
			foreach (var characterId in ipConfiguration.DefaultCharacterIds)
			{
				group.AddAsset(characterId + ".lua", AssetType.Character);
			}
		}
		return group;
	}

	/// <summary>
	/// The adventure's script and the IP images ("ip:" paths) of its cover, title and rooms. Null
	/// when there is no adventure.
	/// </summary>
	public CacheAssetGroup GetOrAddAssetGroup(Adventure adventure)
	{
		if (adventure == null || string.IsNullOrEmpty(adventure.IpId) || string.IsNullOrEmpty(adventure.Id))
		{
			return null;
		}

		var group = GetOrAddAssetGroup(adventure.Id, adventure.IpId);
		group.AddAsset(adventure.Id + IpDataCache.AdventureManifestExt, AssetType.Adventure);
		AddImage(group, adventure.CoverImage);
		AddImage(group, adventure.TitleImage);
		if (adventure.Rooms != null)
		{
			foreach (var room in adventure.Rooms.Values)
			{
				AddImage(group, room.ImagePath);
				AddImage(group, room.VisitedImagePath);
			}
		}
		return group;
	}

	private static void AddImage(CacheAssetGroup group, string imagePath)
	{
		if (imagePath != null && imagePath.StartsWith("ip:"))
		{
			group.AddAsset(imagePath, AssetType.CharacterImage);
		}
	}
}
