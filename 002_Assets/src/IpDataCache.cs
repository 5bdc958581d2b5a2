/*
 * Lays out the on-disk and remote cache for one IP's data. Configure sets the IP-specific root
 * paths and then builds one CacheFolder per asset type under them, creating each local directory.
 * A folder whose directory cannot be created is logged and left out, so GetCacheFolder throws
 * KeyNotFoundException for that type. Configure must run before GetCacheFolder, and calling it
 * again rebuilds the folders for the new IP.
 */
using NortaTec.Adventures.Data.DataPersistance;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class IpDataCache
{
	public const string AdventureManifestExt = ".lua";

	public const string MetaDataFolder = "Metadata";

	public const string AdventuresFolder = "Adventures";

	public const string DefaultCharacterFolder = "DefaultCharacters";

	public const string ImagesFolder = "Images";

	public const string SkinsFolder = "Skins";

	public const string SoundBanks = "Audio/GeneratedSoundBanks/Android";

	/// <summary>
	/// These keys must cover every type that BuildCacheFolders passes, or the indexer in
	/// BuildCacheFolder throws.
	/// </summary>
	public Dictionary<AssetType, string> AssetTypeToFolderMap = new Dictionary<AssetType, string>
		{
			{
				AssetType.Adventure,
				"Adventures"
			},
			{
				AssetType.Character,
				"DefaultCharacters"
			},
			{
				AssetType.CharacterImage,
				"Images"
			},
			{
				AssetType.ContentMetadata,
				"Metadata"
			},
			{
				AssetType.CharacterCustomizations,
				"Skins"
			},
			{
				AssetType.AudioSoundbank,
				"Audio/GeneratedSoundBanks/Android"
			}
		};

	public readonly Dictionary<AssetType, CacheFolder> CacheFolders = new Dictionary<AssetType, CacheFolder>();

	public string IpName
	{
		get;
		private set;
	}

	public string FullLocalPath
	{
		get;
		private set;
	}

	public string FullRemotePath
	{
		get;
		private set;
	}

	public IpDataCache Configure(string ipName, string fullRemoteIpDataPath, string fullLocalIpDataPath)
	{
		IpName = ipName;
		FullLocalPath = Path.Combine(fullLocalIpDataPath, ipName);
		// Example: remote root r and IP name ip give r/ip/, and BuildCacheFolder later appends
		// Adventures/ to make r/ip/Adventures/.
		FullRemotePath = string.Format("{0}/{1}/", fullRemoteIpDataPath, ipName);
		BuildCacheFolders();
		return this;
	}

	private void BuildCacheFolders()
	{
		CacheFolders.Clear();
		BuildCacheFolder(AssetType.Adventure);
		BuildCacheFolder(AssetType.Character);
		BuildCacheFolder(AssetType.CharacterImage);
		BuildCacheFolder(AssetType.ContentMetadata);
		BuildCacheFolder(AssetType.CharacterCustomizations);
		BuildCacheFolder(AssetType.AudioSoundbank);
	}

	private void BuildCacheFolder(AssetType assetType)
	{
		string folderName = AssetTypeToFolderMap[assetType];
		// Audio soundbanks are stored under Application.persistentDataPath rather than this IP's
		// local root, while their remote path still follows the IP.
		CacheFolder cacheFolder = new CacheFolder
		{
			AssetType = assetType,
			FolderId = folderName,
			FullLocalPath = ((assetType != AssetType.AudioSoundbank) ? Path.Combine(FullLocalPath, folderName) : Path.Combine(Application.persistentDataPath, folderName)),
			FullRemotePath = string.Format("{0}{1}/", FullRemotePath, folderName)
		};
		if (cacheFolder.EnsureLocalPathExists())
		{
			CacheFolders.Add(assetType, cacheFolder);
		}
		else
		{
			Debug.Log(cacheFolder.ErrorMessage);
		}
	}

	public CacheFolder GetCacheFolder(AssetType assetType)
	{
		return CacheFolders[assetType];
	}
}
