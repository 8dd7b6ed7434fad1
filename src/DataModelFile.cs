using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Fetches the content database into the persistent data folder, where DMAccessManager connects
/// to it (path).
/// </summary>
public class DataModelFile : Singleton<DataModelFile>
{
	public delegate void DownloadCallback(string error);

	public const string FILE_NAME = "content.db";

	public static string path
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	/// <summary>
	/// Calls cb with null once the file is in place, or with the error; a failed download leaves
	/// the old file as it was. The new file replaces the old one whole, so an open connection
	/// goes on reading the old one until it connects again.
	/// </summary>
	public void DownloadDynamic(string url, DownloadCallback cb)
	{
		StartCoroutine(Download(url, cb));
	}

	private IEnumerator Download(string url, DownloadCallback cb)
	{
		WWW download = new WWW(url);
		yield return download;
		string error = download.error;
		if (error == null)
		{
			try
			{
				string temp = path + ".part";
				File.WriteAllBytes(temp, download.bytes);
				File.Move(temp, path, true);
			}
			catch (System.Exception x)
			{
				error = x.ToString();
			}
		}
		cb(error);
	}
}
