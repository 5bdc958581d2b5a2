using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NortaTec.Adventures.Data.DataPersistance;
using NortaTec.Adventures.Data.DataPersistance.Interfaces;
using NortaTec.Core.Extentions;
using NortaTec.Core.Services;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The IP content cache: one IpDataCache per IP, local under persistent data ("IP_Data/&lt;IpId&gt;"),
/// remote under the URL of the NORTATEC_IPDATA_URL setting. Remote checks (HEAD) and downloads
/// (GET) run as coroutines on the UnityTaskManager, so their results arrive on the main thread.
/// Without the setting, or when the server does not answer, an asset that is here locally counts
/// as verified.
/// </summary>
public class CacheManager : ICacheManager
{
	public const string IpDataFolder = "IP_Data";
	public const string RemoteRootSetting = "NORTATEC_IPDATA_URL";
	public const int MaxRequestsAtOnce = 4;

	private readonly Dictionary<string, IpDataCache> m_ipDataCaches = new Dictionary<string, IpDataCache>();
	private string m_localRoot;
	private string m_remoteRoot;
	private int m_requestsAtOnce;

	public void Initialize()
	{
		m_localRoot = Path.Combine(Application.persistentDataPath, IpDataFolder);
		m_remoteRoot = (Environment.GetEnvironmentVariable(RemoteRootSetting) ?? string.Empty).TrimEnd('/');
		lock (m_ipDataCaches)
		{
			m_ipDataCaches.Clear();
		}
	}

	public string GetIpDataCachePath(string ipId, AssetType assetType)
	{
		return GetIpDataCache(ipId).GetCacheFolder(assetType).FullLocalPath;
	}

	public void LocallyVerifyAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
	{
		SetPaths(ipId, asset);
		asset.SetStatus(CacheAssetStatus.GettingLocalStatus);
		ReadLocalFile(asset);
		asset.SetStatus(asset.LocallyAvailable ? CacheAssetStatus.LocallyAvailable : CacheAssetStatus.MissingLocally);
		callback.TryExecute(asset);
	}

	/// <summary>
	/// Ends UpdateAvailable when the remote file is newer or of another size than the local one, or
	/// is missing here; Verified when the local file is current; Error when the file is neither
	/// here nor on the server.
	/// </summary>
	public void UpdateAssetStatus(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
	{
		SetPaths(ipId, asset);
		asset.SetStatus(CacheAssetStatus.GettingUpdateStatus);
		ReadLocalFile(asset);

		if (string.IsNullOrEmpty(m_remoteRoot))
		{
			UseLocalFile(asset, "no IP content server is set (" + RemoteRootSetting + ")");
			callback.TryExecute(asset);
			return;
		}

		Send(asset.RemotePath, "HEAD", request =>
		{
			if (request.responseCode == 200)
			{
				ReadRemoteHeaders(asset, request);
				asset.UpdateAvailable = !asset.LocallyAvailable || asset.RemoteDateTime > asset.LocalDateTime || asset.RemoteSize != asset.LocalSize;
				asset.SetStatus(asset.UpdateAvailable ? CacheAssetStatus.UpdateAvailable : CacheAssetStatus.Verified);
			}
			else
			{
				UseLocalFile(asset, RequestError(request));
			}
			callback.TryExecute(asset);
		});
	}

	public void UpdateAsset(string ipId, CachedAssetInfo asset, Action<CachedAssetInfo> callback)
	{
		SetPaths(ipId, asset);
		asset.SetStatus(CacheAssetStatus.Updating);

		if (string.IsNullOrEmpty(m_remoteRoot))
		{
			asset.SetErrorStatus("No IP content server is set (" + RemoteRootSetting + ")");
			callback.TryExecute(asset);
			return;
		}

		Send(asset.RemotePath, "GET", request =>
		{
			if (request.responseCode == 200)
			{
				try
				{
					ReadRemoteHeaders(asset, request);
					Directory.CreateDirectory(Path.GetDirectoryName(asset.LocalPath));
					File.WriteAllBytes(asset.LocalPath, request.downloadHandler.data);
					// The local copy takes the remote time, so the next check finds it current.
					File.SetLastWriteTimeUtc(asset.LocalPath, asset.RemoteDateTime);
					ReadLocalFile(asset);
					asset.SetStatus(CacheAssetStatus.Verified);
				}
				catch (Exception ex)
				{
					asset.SetErrorStatus("Could not save " + asset.LocalPath + ": " + ex.Message);
				}
			}
			else
			{
				asset.SetErrorStatus("Could not download " + asset.RemotePath + ": " + RequestError(request));
			}
			callback.TryExecute(asset);
		});
	}

	private IpDataCache GetIpDataCache(string ipId)
	{
		lock (m_ipDataCaches)
		{
			IpDataCache ipDataCache;
			if (!m_ipDataCaches.TryGetValue(ipId, out ipDataCache))
			{
				ipDataCache = new IpDataCache().Configure(ipId, m_remoteRoot, m_localRoot);
				m_ipDataCaches.Add(ipId, ipDataCache);
			}
			return ipDataCache;
		}
	}

	/// <summary>
	/// Gives an asset seen for the first time its local and remote paths. Its status is left alone:
	/// a group counting the asset's status changes would take any other change for an answer.
	/// </summary>
	private void SetPaths(string ipId, CachedAssetInfo asset)
	{
		if (asset.LocalPath != null)
		{
			return;
		}
		var paths = new CachedAssetInfo { Name = asset.Name };
		GetIpDataCache(ipId).GetCacheFolder(asset.AssetType).InitializeAsset(paths);
		asset.LocalPath = paths.LocalPath;
		asset.RemotePath = paths.RemotePath;
	}

	private static void ReadLocalFile(CachedAssetInfo asset)
	{
		var file = new FileInfo(asset.LocalPath);
		asset.LocallyAvailable = file.Exists;
		asset.LocalDateTime = file.Exists ? file.LastWriteTimeUtc : DateTime.MinValue;
		asset.LocalSize = file.Exists ? (int)file.Length : 0;
	}

	private static void UseLocalFile(CachedAssetInfo asset, string reason)
	{
		if (asset.LocallyAvailable)
		{
			Debug.Log("Using the local " + asset.Name + ": " + reason);
			asset.SetStatus(CacheAssetStatus.Verified);
		}
		else
		{
			asset.SetErrorStatus(asset.Name + " is not here and cannot be fetched: " + reason);
		}
	}

	private static void ReadRemoteHeaders(CachedAssetInfo asset, UnityWebRequest request)
	{
		DateTime lastModified;
		var lastModifiedHeader = request.GetResponseHeader("Last-Modified");
		asset.RemoteDateTime = lastModifiedHeader != null && DateTime.TryParseExact(lastModifiedHeader, "r", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out lastModified) ? lastModified : DateTime.UtcNow;

		int size;
		var sizeHeader = request.GetResponseHeader("Content-Length");
		asset.RemoteSize = sizeHeader != null && int.TryParse(sizeHeader, out size) ? size : (request.downloadHandler.data ?? new byte[0]).Length;
	}

	private static string RequestError(UnityWebRequest request)
	{
		return request.isNetworkError ? request.error : "HTTP " + request.responseCode;
	}

	private void Send(string url, string method, Action<UnityWebRequest> done)
	{
		var taskManager = Provider.Get<ITaskManager>() as UnityTaskManager;
		taskManager.StartCoroutine(SendCoroutine(url, method, done));
	}

	/// <summary>
	/// Runs on the main thread. At most MaxRequestsAtOnce requests are open at a time: a small
	/// content server drops connections beyond its listen queue.
	/// </summary>
	private IEnumerator SendCoroutine(string url, string method, Action<UnityWebRequest> done)
	{
		while (m_requestsAtOnce >= MaxRequestsAtOnce)
		{
			yield return null;
		}

		m_requestsAtOnce++;
		var request = new UnityWebRequest(url);
		try
		{
			request.method = method;
			request.downloadHandler = new DownloadHandlerBuffer();
			yield return request.Send();
		}
		finally
		{
			m_requestsAtOnce--;
		}

		try
		{
			done(request);
		}
		finally
		{
			request.Dispose();
		}
	}
}
