/*
 * Keeps the locally stored game content current by comparing saved version numbers with a server,
 * downloading zip packages and extracting them into download folders. RequireResource is the main
 * path: it asks the server which update applies, may move an earlier background download into
 * place, then fetches and unpacks a package and reports whether any code file arrived.
 * RequireBackResource polls in the background on WiFi outside battle, stores the next package in a
 * separate back folder and records its version for a later RequireResource call. downloadResources
 * fetches a list of extra files once and remembers finished ones in LocalPrefs, so an interrupted
 * run resumes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public sealed class DownloadManager: SingletonBehaviour<DownloadManager> {
	public const int update_None = 0;
	public const int update_FromStore = 1;
	public const int update_FromServer = 2;
	public const int update_FromBack = 3;
	public const int update_FromMix = 4;
	
	/// <summary>
	/// While true, background checks are skipped and saving a downloaded back package waits, so
	/// extraction never runs during a battle.
	/// </summary>
	private bool inBattle = false;

	public DownloadManager() {
	}

	protected override void Awake() {
		base.Awake();
	}
	
	private void CheckDownload(CheckDownloadReq req, System.Action<CheckDownloadResp> onFinished, System.Action<string> onError) {
		SingletonBehaviour<HttpBehaviour>.instance.Request("update/checkDownload", req, (string error, CheckDownloadResp resp) => {
			if(error == null) {
				onFinished(resp);
			} else {
				if(onError != null) {
					onError(error);
				}
			}
		});
	}
	
	private void CheckDownloadBack(CheckDownloadBackReq req, System.Action<CheckDownloadBackResp> onFinished, System.Action<string> onError) {
		SingletonBehaviour<HttpBehaviour>.instance.Request("update/checkDownloadBack", req, (string error, CheckDownloadBackResp resp) => {
			if(error == null) {
				onFinished(resp);
			} else {
				if(onError != null) {
					onError(error);
				}
			}
		}, true, true, false);
	}
	
	/// <summary>
	/// Reports progress each frame until the request finishes. Success needs an empty error and
	/// progress of 1 within 1e-05. On any failure a warning is shown whose retry button restarts
	/// the same download with the same callbacks, so onFinished may fire much later.
	/// </summary>
	private IEnumerator DoDownLoadFile(string url, System.Action<byte[]> onFinished, System.Action<string> onError, System.Action<float> progress) {
		var www = SysDelegate.wwwGet(url);
		while (!www.isDone) {
			yield return null;
			if(progress != null) {
				progress(www.progress);
			}
		}
		
		if(www.isDone && string.IsNullOrEmpty(www.error) && Mathf.Abs(www.progress - 1) < 1e-05f) {
			onFinished(www.bytes);
		} else {
			SysDelegate.showWarning(SysDelegate.getLocalStr("networking_cannotConnect"), SysDelegate.getLocalStr("800"), SysDelegate.getLocalStr("networking_retry"), () => {
				DownLoadFile(url, onFinished, onError, progress);
			}, false);
		}
	}
	
	private void DownLoadFile(string url, System.Action<byte[]> onFinished, System.Action<string> onError, System.Action<float> progress) {
		StartCoroutine(DoDownLoadFile(url, onFinished, onError, progress));
	}

	public bool InBattle {
		get {
			return inBattle;
		}
		set {
			inBattle = value;
		}
	}
	

	

	/// <summary>
	/// Expects path to start with the root plus one separator, since root.Length + 1 characters are
	/// cut off. Each level is then created in turn; for example, with root "/r" and path "/r/a/b",
	/// "/r/a" and then "/r/a/b" are created if absent.
	/// </summary>
	private void CheckDirectory(string path) {
		string root = SingletonScriptable<PathManager>.instance.root;
		string aimPath = path.Substring(root.Length + 1);
		aimPath = aimPath.Trim('/');
		string[] paths = aimPath.Split('/');
		path = root;
		for(int i = 0; i < paths.Length; ++i) {
			path += "/" + paths[i];
			if(!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}
		}
	}
	
	/// <summary>
	/// Empties the folder but keeps the folder itself. A missing folder is a no-op.
	/// </summary>
	private void DeleteFiles(string path) {
		if(!Directory.Exists(path)) {
			return;
		}
		string[] files = Directory.GetFiles(path);
		foreach(string file in files) {
			File.Delete(file);
		}
		string[] directories = Directory.GetDirectories(path);
		foreach( string directory in directories ) {
			Directory.Delete(directory, true);
		}
	}
	
	/// <summary>
	/// Returns the text after the last "/"; with no "/" LastIndexOf gives -1 and the whole string
	/// comes back.
	/// </summary>
	private string CheckFileName(string pathName) {
		int lastIndex = pathName.LastIndexOf("/");
		return pathName.Substring(lastIndex + 1);
	}
	
	/// <summary>
	/// Resolves both paths to full form and needs the target to begin with the folder plus a
	/// separator, so a sibling such as "dl2" does not count as inside "dl". An empty folder means
	/// the current directory.
	/// </summary>
	private bool IsInsideFolder(string folder, string target) {
		string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
		string targetFull = Path.GetFullPath(target);
		return targetFull.StartsWith(baseFull, System.StringComparison.Ordinal);
	}
	
	/// <summary>
	/// Unpacks the zip bytes under path, then reports whether the top level of path holds a file
	/// ending in the code file suffix. That scan covers every file in the folder, including ones
	/// left by earlier packages.
	/// </summary>
	private IEnumerator SaveDownloadStream(byte[] resource, string path, System.Action<UpdateState, int, int> showDownloadState, System.Action<bool> onFinished) {
		using(Stream resourceStream = new MemoryStream(resource)) {
			using(ZipFile file = new ZipFile(resourceStream)) {
				file.IsStreamOwner = true;
				int i = 0;
				int count = (int)file.Count;
				foreach(ZipEntry zipEntry in file) {
					// Pauses 0.2 seconds every 100 entries, including before the first one, so
					// large archives do not block a frame.
					if(i % 100 == 0) {
						yield return new WaitForSeconds(0.2f);
					}
					string outputPath = path + "/" + zipEntry.Name;
					// Entries that would land outside path are skipped but still counted, so
					// progress totals stay consistent.
					if(!IsInsideFolder(path, outputPath)) {
						++i;
						continue;
					}
					string directoryPath = Path.GetDirectoryName(outputPath);
					CheckDirectory(directoryPath);
					if(!zipEntry.IsDirectory) {
						byte[] buffer = new byte[4096];
						Stream zipStream = file.GetInputStream(zipEntry);
						using(FileStream outputStream = File.Create(outputPath)) {
							while (true) {
								int bytesCount = zipStream.Read(buffer, 0, buffer.Length);
								if (bytesCount > 0) {
									outputStream.Write(buffer, 0, bytesCount);
								}
								else {
									break;
								}
							}
						}
						// Reports the zero-based entry index against the total count, only after a
						// file is written.
						if(showDownloadState != null) {
							showDownloadState(UpdateState.Update, i, count);
						}
					}
					++i;
				}
			}
		}
		
		bool hasCode = false;
		string[] files = Directory.GetFiles(path);
		foreach(string file in files) {
			string fileName = CheckFileName(file);
			if(fileName.EndsWith(SingletonScriptable<PathManager>.instance.codeFile)) {
				hasCode = true;
			}
		}
		if(onFinished != null) {
			onFinished(hasCode);
		}
	}
	
	/// <summary>
	/// Background downloads need both internet reachability and WiFi.
	/// </summary>
	private bool canDownloadBackFile() {
		ReachWrapper reach = SingletonBehaviour<ReachWrapper>.instance;
		return reach.IsInternetReachable && reach.IsWiFi;
	}
	
	/// <summary>
	/// Waits for the battle to end before extracting into the back folder; hasCode is ignored here.
	/// </summary>
	private IEnumerator saveDownloadBackFile(byte[] resource, System.Action onFinished) {
		while(InBattle) {
			yield return null;
		}
		StartCoroutine(SaveDownloadStream(resource, SingletonScriptable<PathManager>.instance.DownloadBackPath, null, (bool hasCode) => {
			if(onFinished != null) {
				onFinished();
			}
		}));
	}
	
	/// <summary>
	/// Retries every frame until done. done becomes true only after a package is saved and its
	/// version recorded, or when the server reports no usable update. Request or download errors
	/// only set isFinished, so the loop tries again. Without WiFi or during battle it keeps polling
	/// with no request.
	/// </summary>
	private IEnumerator doRequireBackResource() {
		bool done = false;
		bool isFinished = false;
		while(!done) {
			yield return null;
			isFinished = false;
			if(canDownloadBackFile() && !InBattle) {
				CheckDownloadBackReq req = new CheckDownloadBackReq();
				req.majorVersion = SingletonScriptable<LocalVerison>.instance.BackMainVersion;
				req.subVersion = SingletonScriptable<LocalVerison>.instance.BackSubVersion;
				req.macroVersion = SingletonScriptable<LocalVerison>.instance.BackMacroVersion;
				CheckDownloadBack(req, (CheckDownloadBackResp resp) => {
					// Conditions are checked again because WiFi or battle state may have changed
					// while the request was in flight.
					if(resp.update && canDownloadBackFile() && !InBattle && !string.IsNullOrEmpty(resp.url)) {
						DownLoadFile(resp.url, (byte[] respFile) => {
							StartCoroutine(saveDownloadBackFile(respFile, () => {
								// Back versions are written only after extraction finishes, so a
								// recorded version always has its files on disk.
								SingletonScriptable<LocalVerison>.instance.BackMainVersion = resp.majorVersion;
								SingletonScriptable<LocalVerison>.instance.BackSubVersion = resp.subVersion;
								SingletonScriptable<LocalVerison>.instance.BackMacroVersion = resp.macroVersion;
								done = true;
								isFinished = true;
							}));
						}, (string error) => {
							isFinished = true;
						}, null);
					} else {
						isFinished = true;
						done = true;
					}
				}, (string error) => {
					isFinished = true;
				});
			} else {
				isFinished = true;
			}
			while(!isFinished) {
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Starts nothing if the object is inactive, since coroutines cannot run on an inactive object.
	/// </summary>
	public void RequireBackResource() {
		if(gameObject.activeSelf) {
			StartCoroutine(doRequireBackResource());
		}
	}
	
	/// <summary>
	/// Converts bytes to megabytes rounded to three decimals; 3,500,000 bytes gives 3.3378, times
	/// 1000 rounds to 3338, shown as 3.338. The callback gets true for confirm and false for
	/// cancel.
	/// </summary>
	private void ShowAlert(int totalBytes, int majorVersion, int subVersion, int macroVersion, System.Action<bool> toDownload) {
		float totalMBytes = totalBytes / 1024f / 1024f;
		totalMBytes = Mathf.RoundToInt(totalMBytes * 1000) / 1000f;
		string version = majorVersion.ToString() + "." + subVersion.ToString() + "." + macroVersion.ToString();
		SysDelegate.showAlertView(SysDelegate.getLocalStr("downloadFromStoreTitle"), 
			string.Format(SysDelegate.getLocalStr("download"), version, totalMBytes), 
			SysDelegate.getLocalStr("cancel"), () => {
				toDownload.Invoke(false);
			}, 
			SysDelegate.getLocalStr("sure"), () => {
				toDownload.Invoke(true);
			}, false);
	}
	
	/// <summary>
	/// Recursively copies the back folder into the download folder, overwriting existing files.
	/// fileName is the path relative to both roots; empty means the roots themselves. Returns true
	/// if any copied file at any depth ends with the code file suffix. A missing back folder
	/// returns false and copies nothing.
	/// </summary>
	private bool CopyBackFile(string fileName) {
		bool copyCode = false;
		string downPath = SingletonScriptable<PathManager>.instance.DownloadPath;
		string backPath = SingletonScriptable<PathManager>.instance.DownloadBackPath;
		string stepBackPath;
		string stepDownPath;
		if(string.IsNullOrEmpty(fileName)) {
			stepBackPath = backPath;
			stepDownPath = downPath;
		} else {
			stepBackPath = backPath + "/" +	fileName;
			stepDownPath = downPath + "/" + fileName;
		}
		if(!Directory.Exists(stepBackPath)) {
			return false;
		}
		string[] backFiles = Directory.GetFiles(stepBackPath);
		Directory.CreateDirectory(stepDownPath);
		foreach(string backFile in backFiles) {
			string nameWithoutPath = CheckFileName(backFile);
			if(nameWithoutPath.EndsWith(SingletonScriptable<PathManager>.instance.codeFile)) {
				copyCode = true;
			}
			File.Copy(backFile, stepDownPath + "/" + nameWithoutPath, true);
		}
		
		string[] backDirs = Directory.GetDirectories(stepBackPath);
		foreach(string backDir in backDirs) {
			// Trailing slashes are removed first so the last path segment is taken as the
			// subfolder name.
			string nameWithoutPath = CheckFileName(backDir.Trim('/'));
			if(string.IsNullOrEmpty(fileName)) {
				// A true from any subfolder is kept even if later subfolders return false.
				copyCode = CopyBackFile(nameWithoutPath) ? true : copyCode;
			} else {
				copyCode = CopyBackFile(fileName + "/" +nameWithoutPath) ? true : copyCode;
			}
		}
		return copyCode;
	}
	
	public void DeleteBackFile() {
		DeleteFiles(SingletonScriptable<PathManager>.instance.DownloadBackPath);
	}

    public void DeleteDownloadFile() {
		DeleteFiles(SingletonScriptable<PathManager>.instance.DownloadPath);
	}
	
	/// <summary>
	/// Sends both the local and the back versions so the server can decide whether the back package
	/// can be used.
	/// </summary>
	private CheckDownloadReq CreateCheckDownloadReq() {
		CheckDownloadReq req = new CheckDownloadReq();
		req.majorVersion = SingletonScriptable<LocalVerison>.instance.LocalMainVersion;
		req.subVersion = SingletonScriptable<LocalVerison>.instance.LocalSubVersion;
		req.macroVersion = SingletonScriptable<LocalVerison>.instance.LocalMacroVersion;
		req.backMajorVersion = SingletonScriptable<LocalVerison>.instance.BackMainVersion;
		req.backSubVersion = SingletonScriptable<LocalVerison>.instance.BackSubVersion;
		req.backMacroVersion = SingletonScriptable<LocalVerison>.instance.BackMacroVersion;
		return req;
	}
	
	/// <summary>
	/// Downloads files one at a time, waiting for each to be saved before starting the next. Each
	/// saved name is appended to the "DownloadResource" list at once, so a later run skips it.
	/// updateDone runs only if no error occurred and every file was saved.
	/// </summary>
	private IEnumerator doDownloadResourceFiles(List<DownloadFileItem> files, int fileSize, System.Action<UpdateState, int, int> showDownloadState, System.Action updateDone, System.Action<string> updateError) {
		bool isError = false;
		bool isFinished = false;
		int downLoadFileCount = 0;
		for(int i = 0; i < files.Count; ++i) {
			if(isError) {
				break;
			}
			isFinished = false;
			DownloadFileItem downItem = files[i];
			DownLoadFile(downItem.url, (byte[] downloadResp) => {
				StartCoroutine(SaveDownloadStream(downloadResp, SingletonScriptable<PathManager>.instance.DownloadPath, null, (bool hasCode) => {
					string ret = LocalPrefs.GetString("DownloadResource");
					if(ret == null) {
						ret = downItem.fileName;
					} else {
						ret += "," + downItem.fileName;
					}
					LocalPrefs.SetString("DownloadResource", ret);
					LocalPrefs.SaveToDisk();
					isFinished = true;
					++downLoadFileCount;
				}));
			}, (string error1) => {
				isError = true;
				if(updateError != null) {
					updateError(error1);
				}
			}, (float progress) => {
				// Treats every file as fileSize bytes: with fileSize 100, three files and the
				// third at half progress, this gives 250 of 300.
				showDownloadState(UpdateState.Update, (int)(fileSize * i + fileSize * progress), fileSize * files.Count);
			});
			
			while(!isError && !isFinished) {
				yield return null;
			}
		}
		
		if(!isError && downLoadFileCount == files.Count) {
			updateDone();
		}
	}
	
	private void downloadResourceFiles(List<DownloadFileItem> files, int fileSize, System.Action<UpdateState, int, int> showDownloadState, System.Action updateDone, System.Action<string> updateError) {
		StartCoroutine(doDownloadResourceFiles(files, fileSize, showDownloadState, updateDone, updateError));
	}
	
	/// <summary>
	/// Skips everything once the "hasDownloadResource" flag is set, which happens only after a full
	/// successful run.
	/// </summary>
	public void downloadResources(System.Action<UpdateState, int, int> showDownloadState, System.Action updateDone, System.Action<string> updateError) {
		//download new item when app is updated
		if(LocalPrefs.GetBool("hasDownloadResource", false)) {
			updateDone.Invoke();
			return;
		}
		CheckDownloadReq req = CreateCheckDownloadReq();
		SingletonBehaviour<HttpBehaviour>.instance.Request<CheckDownloadReq, CheckResourceResp>("update/checkResource", req, (string error, CheckResourceResp resp) => {
			if(error == null) {
				if(resp.files.Count == 0) {
					updateDone();
				} else {
					int originalCount = resp.files.Count;
					string downloadedResource = LocalPrefs.GetString("DownloadResource");
					if(!string.IsNullOrEmpty(downloadedResource)) {
						// Leading or trailing commas are trimmed so the split gives no empty
						// names.
						downloadedResource = downloadedResource.Trim(new char[]{','});
						string[] alreadyDownloadFiles = downloadedResource.Split(new char[]{','});
						// Walks backwards so RemoveAt does not shift items still to be checked.
						for(int i = resp.files.Count - 1; i >= 0; --i) {
							bool has = false;
							for(int j = 0; j < alreadyDownloadFiles.Length; ++j) {
								if(alreadyDownloadFiles[j] == resp.files[i].fileName) {
									has = true;
									break;
								}
							}
							if(has) {
								resp.files.RemoveAt(i);
							}
						}
					}
					// If nothing was already downloaded, this is a fresh start, so both download
					// folders are cleared first.
					if(resp.files.Count == originalCount) {
						DeleteDownloadFile();
						DeleteBackFile();
					}
					
					// Scales the total size by the share of files left; 10 MB with 4 of 5 files
					// left shows 8.0.
					float size = resp.size / 1024f / 1024f * resp.files.Count / originalCount;
					size = Mathf.RoundToInt(size * 1000) / 1000f;
					SysDelegate.showWarning(SysDelegate.getLocalStr("Hint"), string.Format(SysDelegate.getLocalStr("downloadResource"), size), SysDelegate.getLocalStr("sure"), () => {
						downloadResourceFiles(resp.files, resp.fileSize, showDownloadState, () => {
							LocalPrefs.SetBool("hasDownloadResource", true);
							LocalPrefs.SaveToDisk();
							
							// The ResourceManager is refreshed after the flag is saved, so new
							// files are picked up.
							SingletonBehaviour<ResourceManager>.instance.Refresh();
							if(updateDone != null) {
								updateDone();
							}
						}, updateError);
					}, false);
				}
			} else {
				if(updateError != null) {
					updateError(error);
				}
			}
		});
	}
	
	/// <summary>
	/// After extraction both local and back versions are set to the server version, so any older
	/// back package counts as outdated. The second flag is true if code came from the back folder
	/// or from this package.
	/// </summary>
	private void doDownloadFile(CheckDownloadResp resp, System.Action<UpdateState, int, int> showDownloadState, System.Action<bool, bool> updateDone, System.Action<string> updateError, bool codeUpdated) {
		DownLoadFile(resp.url, (byte[] downloadResp) => {
			StartCoroutine(SaveDownloadStream(downloadResp, SingletonScriptable<PathManager>.instance.DownloadPath, showDownloadState, (bool hasCode) => {
				SingletonScriptable<LocalVerison>.instance.LocalMainVersion = resp.mainVersion;
				SingletonScriptable<LocalVerison>.instance.LocalSubVersion = resp.subVersion;
				SingletonScriptable<LocalVerison>.instance.LocalMacroVersion = resp.macroVersion;
				SingletonScriptable<LocalVerison>.instance.BackMainVersion = resp.mainVersion;
				SingletonScriptable<LocalVerison>.instance.BackSubVersion = resp.subVersion;
				SingletonScriptable<LocalVerison>.instance.BackMacroVersion = resp.macroVersion;
				LocalPrefs.SaveToDisk();
				updateDone(true, codeUpdated ? true : hasCode);
			}));
		}, (string error) => {
			updateError(error);
		}, (float progress) => showDownloadState(UpdateState.Update, (int)(resp.size * progress), resp.size));
	}
	
	/// <summary>
	/// Callbacks must be non-null, except updateFromStore and updateDone for types that do not
	/// reach them. None reports no update, Store passes the URL to updateFromStore, and the other
	/// types update files.
	/// </summary>
	public void RequireResource(System.Action<UpdateState, int, int> showDownloadState, System.Action<string> updateError, System.Action<bool, bool> updateDone, System.Action<string> updateFromStore) {
		showDownloadState(UpdateState.CheckResource, 0, 0);
		CheckDownloadReq req = CreateCheckDownloadReq();
		CheckDownload(req, (CheckDownloadResp resp) => {
			if(resp.updateType == update_None) {
				updateDone(false, false);
			} else if(resp.updateType == update_FromStore) {
				updateFromStore(resp.url);
			} else {
				bool codeUpdated = false;
				// For Back and Mix, the back folder contents are put in place and the back
				// versions become the local versions before any download.
				if(resp.updateType == update_FromBack || resp.updateType == update_FromMix) {
					codeUpdated = CopyBackFile(string.Empty);
					SingletonScriptable<LocalVerison>.instance.LocalMainVersion = SingletonScriptable<LocalVerison>.instance.BackMainVersion;
					SingletonScriptable<LocalVerison>.instance.LocalSubVersion = SingletonScriptable<LocalVerison>.instance.BackSubVersion;
					SingletonScriptable<LocalVerison>.instance.LocalMacroVersion = SingletonScriptable<LocalVerison>.instance.BackMacroVersion;
					LocalPrefs.SaveToDisk();
				}
				// The back folder is cleared for every file update, including Server updates,
				// where its contents were not used.
				DeleteBackFile();
				if(!string.IsNullOrEmpty(resp.url)) {
					if(resp.updateType == update_FromMix || resp.updateType == update_FromServer) {
						// Downloads at once on WiFi or when under 3,000,000 bytes; otherwise the
						// user is asked, and a cancel passes the fixed code "911" to updateError.
						if(SingletonBehaviour<ReachWrapper>.instance.IsWiFi || resp.size < 3000000) {
							doDownloadFile(resp, showDownloadState, updateDone, updateError, codeUpdated);
						} else {
							ShowAlert(resp.size, resp.mainVersion, resp.subVersion, resp.macroVersion, (bool download) => {
								if(download) {
									doDownloadFile(resp, showDownloadState, updateDone, updateError, codeUpdated);
								} else {
									updateError("911");
								}
							});
						}
					} else {
						// Back-only updates, or any update without a URL, finish with just the
						// copied files.
						updateDone(true, codeUpdated);
					}
				} else {
					updateDone(true, codeUpdated);
				}
			}
		}, (string error) => {
			updateError(error);
		});
	}
}
