/*
 * Describes the local and remote folder pair that caches one asset type. EnsureLocalPathExists
 * reports failure through ErrorMessage and Exception instead of throwing.
 */
using NortaTec.Adventures.Data.DataPersistance;
using System;
using System.IO;

public class CacheFolder
{
	public AssetType AssetType;

	public string FolderId;

	public string FullLocalPath;

	public string FullRemotePath;

	public long SizeOfAllUpdates;

	public string ErrorMessage;

	public Exception Exception;

	public bool EnsureLocalPathExists()
	{
		if (string.IsNullOrEmpty(FullLocalPath))
		{
			ErrorMessage = $"{FolderId}: cache folder local path is empty";
			return false;
		}
		try
		{
			if (!Directory.Exists(FullLocalPath))
			{
				Directory.CreateDirectory(FullLocalPath);
			}
		}
		catch (Exception ex)
		{
			ErrorMessage = "Error in EnsureLocalPathExists";
			Exception = ex;
			return false;
		}
		return true;
	}

	public void InitializeAsset(CachedAssetInfo asset)
	{
		asset.LocalPath = Path.Combine(FullLocalPath, asset.Name);
		// This is plain concatenation, so FullRemotePath must already end in a slash, as
		// IpDataCache builds it.
		asset.RemotePath = FullRemotePath + asset.Name;
		asset.LocalDateTime = DateTime.MinValue;
		asset.SetStatus(CacheAssetStatus.Remote);
	}
}
