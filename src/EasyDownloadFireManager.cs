/*
 * Keeps downloadable resource files in line with a server. CheckRes can first fetch version.txt,
 * then fetches filelist.txt and checks each listed file's size and MD5 against the local copy
 * under persistentDataPath, adding up the sizes of those that differ. If no confirmation is
 * needed, or there is nothing to fetch, it goes straight on to DownloadRes. Otherwise it stops at
 * CHECK_IS_DOWNLOAD until DownloadFileList is called. DownloadRes fetches files a few at a time
 * into the cache, checks them all, copies them into the local root, writes the list and version
 * there, and deletes the cache. Every stage change goes through SetStep to OnChangeUpdateStep, and
 * FINISH together with CurUpdateResult marks the end. CheckLocalFile runs the same local checks
 * without any network access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;

//资源下载: 版本 -> 文件列表 -> 对比 -> 确认 -> 下载 -> 校验 -> 拷贝 -> 清缓存
public class EasyDownloadFireManager : SingletonDontDestoryUnity<EasyDownloadFireManager>
{
	private const string VersionFile = "version.txt";
	private const string FileListFile = "filelist.txt";
	private const string CacheFolder = "DownloadCache";

	/// <summary>
	/// Taken from an environment variable when it is set. StartCheckRes replaces it.
	/// </summary>
	public string mServerUrl = Environment.GetEnvironmentVariable("RES_SERVER_URL") ?? "http://localhost:8099/";

	public Action<UPDATE_STEP> OnChangeUpdateStep;

	public bool IsNeedCopyRes = true;

	public long NeedDownloadSize;

	private UPDATE_STEP mCurUpdateStep;
	/// <summary>
	/// Becomes SUCCESS only at the very end of DownloadRes.
	/// </summary>
	private UPDATE_RESULT mCurUpdateResult = UPDATE_RESULT.FAIL;
	private bool mIsNeedConfirm;
	private int mServerVersion;
	private string mFileListText;
	private List<string[]> mNeedFileList;
	private long mDownloadedSize;
	/// <summary>
	/// Maps each request still in flight to the size listed for its file, which GetDownloadProgress
	/// uses.
	/// </summary>
	private Dictionary<WWW, long> mLoadingDic = new Dictionary<WWW, long>();

	public UPDATE_STEP CurUpdateStep
	{
		get { return mCurUpdateStep; }
	}

	public UPDATE_RESULT CurUpdateResult
	{
		get { return mCurUpdateResult; }
	}

	private static string LocalRoot
	{
		get { return Application.persistentDataPath + "/" + DoodleSimpleBundleTool.BundleRootPath + "/"; }
	}

	private string CacheRoot
	{
		// With IsNeedCopyRes, downloads go to a separate DownloadCache folder and are copied
		// afterwards. Without it, they land directly in the local root.
		get { return IsNeedCopyRes ? Application.persistentDataPath + "/" + CacheFolder + "/" : LocalRoot; }
	}

	private string ServerRoot
	{
		get { return mServerUrl.TrimEnd('/') + "/" + DoodleSimpleBundleTool.BundleRootPath + "/"; }
	}

	//本地资源是否完整
	public static bool CheckLocalFile()
	{
		if (!File.Exists(LocalRoot + VersionFile) || !File.Exists(LocalRoot + FileListFile))
		{
			return false;
		}
		GameDefine.LocalDataVersion = ParseVersion(File.ReadAllText(LocalRoot + VersionFile));
		// A local version below the data version the game reads counts as incomplete.
		if (GameDefine.LocalDataVersion < GameDefine.ServerDataVersion)
		{
			return false;
		}
		foreach (string[] file in ParseFileList(File.ReadAllText(LocalRoot + FileListFile)))
		{
			// One missing file, wrong size or wrong hash makes the local set count as incomplete.
			if (!IsFileOk(LocalRoot + file[0], file))
			{
				return false;
			}
		}
		return true;
	}

	public static string GetSizeStr(long size)
	{
		// Above 1 MiB the size is shown in MB, otherwise in KB, to one decimal. 1572864 shows as
		// 1.5MB and 2048 as 2.0KB.
		if (size > 1048576)
		{
			return string.Format("{0:N1}MB", size / 1048576f);
		}
		return string.Format("{0:N1}KB", size / 1024f);
	}

	//最后一行为版本号
	private static int ParseVersion(string text)
	{
		string[] lines = text.Trim().Split('\n');
		int version;
		// Only the last line counts. Text that does not parse gives 0, because TryParse sets its
		// output to 0 on failure.
		int.TryParse(lines[lines.Length - 1].Trim(), out version);
		return version;
	}

	//每行: 文件名 \t 大小 \t md5
	private static List<string[]> ParseFileList(string text)
	{
		List<string[]> list = new List<string[]>();
		foreach (string line in text.Split('\n'))
		{
			string[] file = line.Trim().Split('\t');
			// Only lines with exactly three tab-separated fields are kept, so blank or malformed
			// lines drop out.
			if (file.Length == 3)
			{
				list.Add(file);
			}
		}
		return list;
	}

	private static bool IsFileOk(string path, string[] file)
	{
		// The size is compared before hashing, so most mismatches skip reading the file. Size text
		// that is not a number throws.
		if (!File.Exists(path) || new FileInfo(path).Length != long.Parse(file[1]))
		{
			return false;
		}
		// The case-insensitive compare accepts the list's hash in upper or lower case.
		return Convert.ToHexString(MD5.HashData(File.ReadAllBytes(path))).Equals(file[2], StringComparison.OrdinalIgnoreCase);
	}

	public void StartCheckRes(string serverUrl, Action<UPDATE_STEP> onChangeStep, bool isNeedConfirm, bool isCheckVersion)
	{
		mServerUrl = serverUrl;
		OnChangeUpdateStep = onChangeStep;
		mIsNeedConfirm = isNeedConfirm;
		// When the version check is skipped, the version later written to version.txt is
		// GameDefine.ServerDataVersion.
		mServerVersion = GameDefine.ServerDataVersion;
		mCurUpdateResult = UPDATE_RESULT.FAIL;
		mNeedFileList = null;
		NeedDownloadSize = 0;
		StartCoroutine(CheckRes(isCheckVersion));
	}

	private IEnumerator CheckRes(bool isCheckVersion)
	{
		if (isCheckVersion)
		{
			SetStep(UPDATE_STEP.CHECK_VERSION);
			WWW versionWWW = new WWW(ServerRoot + VersionFile);
			yield return versionWWW;
			//服务器资源低于当前能读取的数据版本
			if (!string.IsNullOrEmpty(versionWWW.error) || (mServerVersion = ParseVersion(versionWWW.text)) < GameDefine.ServerDataVersion)
			{
				// Reached on a request error, or when the server's version is below
				// GameDefine.ServerDataVersion.
				Finish(UPDATE_RESULT.FAIL);
				yield break;
			}
		}
		SetStep(UPDATE_STEP.GET_FILELIST);
		WWW listWWW = new WWW(ServerRoot + FileListFile);
		yield return listWWW;
		if (!string.IsNullOrEmpty(listWWW.error))
		{
			Finish(UPDATE_RESULT.FAIL);
			yield break;
		}
		// The list text is kept so it can be written locally only after every file has checked
		// out.
		mFileListText = listWWW.text;

		SetStep(UPDATE_STEP.COMPARE_RES);
		mNeedFileList = new List<string[]>();
		foreach (string[] file in ParseFileList(mFileListText))
		{
			if (!IsFileOk(LocalRoot + file[0], file))
			{
				mNeedFileList.Add(file);
				NeedDownloadSize += long.Parse(file[1]);
			}
		}

		SetStep(UPDATE_STEP.CHECK_IS_DOWNLOAD);
		// With confirmation needed and a nonzero size, the run stops here. An empty download still
		// runs DownloadRes, which rewrites the list and version.
		if (!mIsNeedConfirm || NeedDownloadSize == 0)
		{
			DownloadFileList();
		}
	}

	//玩家确认后下载
	public void DownloadFileList()
	{
		// Acts only while the manager waits at CHECK_IS_DOWNLOAD, so repeated calls cannot start a
		// second download.
		if (mCurUpdateStep == UPDATE_STEP.CHECK_IS_DOWNLOAD)
		{
			StartCoroutine(DownloadRes());
		}
	}

	//失败后继续下载, 已下载的文件不再下载
	public void ContinueDownload()
	{
		// Resumes only after a failed finish. Files that already pass their check in the cache are
		// counted and not fetched again.
		if (mNeedFileList != null && mCurUpdateStep == UPDATE_STEP.FINISH && mCurUpdateResult == UPDATE_RESULT.FAIL)
		{
			StartCoroutine(DownloadRes());
		}
	}

	public float GetDownloadProgress()
	{
		if (NeedDownloadSize <= 0)
		{
			return 1f;
		}
		float size = mDownloadedSize;
		foreach (KeyValuePair<WWW, long> pair in mLoadingDic)
		{
			// A request in flight counts as its progress fraction times its size. For example,
			// 1000 bytes done plus a 2000-byte file at 0.5 makes 2000.
			size += pair.Key.progress * pair.Value;
		}
		return Mathf.Clamp01(size / NeedDownloadSize);
	}

	private IEnumerator DownloadRes()
	{
		SetStep(UPDATE_STEP.DOWNLOAD_RES);
		mDownloadedSize = 0;
		mLoadingDic.Clear();
		Dictionary<WWW, string[]> fileDic = new Dictionary<WWW, string[]>();
		int index = 0;
		while (index < mNeedFileList.Count || fileDic.Count > 0)
		{
			// Keeps up to DownloadThreadCount requests running. A file already valid in the cache
			// adds its size at once and sends no request.
			while (fileDic.Count < GameDefine.DownloadThreadCount && index < mNeedFileList.Count)
			{
				string[] file = mNeedFileList[index++];
				if (IsFileOk(CacheRoot + file[0], file))
				{
					mDownloadedSize += long.Parse(file[1]);
					continue;
				}
				WWW www = new WWW(ServerRoot + file[0]);
				fileDic.Add(www, file);
				mLoadingDic.Add(www, long.Parse(file[1]));
			}
			yield return null;
			// The keys are copied because finished requests are removed from fileDic inside this
			// loop.
			foreach (WWW www in new List<WWW>(fileDic.Keys))
			{
				if (!www.isDone)
				{
					continue;
				}
				if (!string.IsNullOrEmpty(www.error))
				{
					Debug.Log("download fail : " + fileDic[www][0] + " " + www.error);
					// The first error ends the whole batch. Files already saved stay in the cache
					// for ContinueDownload.
					mLoadingDic.Clear();
					Finish(UPDATE_RESULT.FAIL);
					yield break;
				}
				string path = CacheRoot + fileDic[www][0];
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllBytes(path, www.bytes);
				mDownloadedSize += mLoadingDic[www];
				mLoadingDic.Remove(www);
				fileDic.Remove(www);
			}
		}

		SetStep(UPDATE_STEP.CHECK_RES);
		foreach (string[] file in mNeedFileList)
		{
			// Every needed file is checked again in the cache, so a corrupt download fails here
			// before anything is copied.
			if (!IsFileOk(CacheRoot + file[0], file))
			{
				Finish(UPDATE_RESULT.FAIL);
				yield break;
			}
		}

		SetStep(UPDATE_STEP.COPY_RES);
		if (IsNeedCopyRes)
		{
			foreach (string[] file in mNeedFileList)
			{
				Directory.CreateDirectory(Path.GetDirectoryName(LocalRoot + file[0]));
				File.Copy(CacheRoot + file[0], LocalRoot + file[0], true);
			}
		}
		// The local root is created even when nothing was copied, so the list and version files
		// can be written.
		Directory.CreateDirectory(LocalRoot);
		File.WriteAllText(LocalRoot + FileListFile, mFileListText);
		File.WriteAllText(LocalRoot + VersionFile, mServerVersion.ToString());
		GameDefine.LocalDataVersion = mServerVersion;

		SetStep(UPDATE_STEP.CLEAR_CACHE);
		// The cache is deleted only when it is a separate folder, because otherwise it is the
		// local root itself.
		if (IsNeedCopyRes && Directory.Exists(CacheRoot))
		{
			Directory.Delete(CacheRoot, true);
		}
		Finish(UPDATE_RESULT.SUCCESS);
	}

	private void Finish(UPDATE_RESULT result)
	{
		mCurUpdateResult = result;
		SetStep(UPDATE_STEP.FINISH);
	}

	private void SetStep(UPDATE_STEP step)
	{
		mCurUpdateStep = step;
		// The callback runs at once, inside each step change.
		if (OnChangeUpdateStep != null)
		{
			OnChangeUpdateStep(step);
		}
	}
}
