/*
 * Keeps the asset bundle catalogue as a JWData record: reading merges a list of entries, keeps
 * only .uupk pack entries, and per category and name keeps the one with the highest include
 * number. SaveStorageCoroutine expands each pack into one .uuabi JSON record per bundle in its
 * manifest plus a record for the pack itself, then persists the static latestIncludeNumber. That
 * number is cached in memory, loaded lazily from its own file, and gates which incoming lists are
 * accepted at all. Separate coroutines delete the whole storage with progress and cancel, and list
 * stored packs whose version is newer than their .ver file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PRITALIX;
using PRITALIX.AssetBundle;

public class MUAssetBundleInfos : PRITALIX.JWData
{
    /// <summary>
    /// One catalogue entry; groupName returns the same value as category and version the same as
    /// includeNumber, which is how it serves IAssetBundleInfo.
    /// </summary>
    public class Info : PRITALIX.JWData, IAssetBundleInfo
    {
        private string _category;
        private string _name;
        private int _includeNumber;
        private string _path;
        /// <summary>
        /// Holds the pack manifest as text, either in the form FromCompressedString accepts or,
        /// after UnpackManifest, as Base64 that GetPack decodes.
        /// </summary>
        private string _manifest;
        /// <summary>
        /// PropertyProcess here does not handle _size, so it keeps its default of 0 for entries
        /// read from JSON and is only set through the full constructor.
        /// </summary>
        private long _size;

        public Info()
        {

        } // JSONシリアライズ・デシリアライズ用のコンストラクタ

        /// <summary>
        /// SaveStorageCoroutine builds per-bundle records with this, putting the parent pack's name
        /// in path_ and the bundle's own Base64 manifest in manifest_.
        /// </summary>
        public Info(string category_, string name_, int includeNumber_,  string path_, string manifest_, long size_)
        {
            _category = category_;
            _name = name_;
            _includeNumber = includeNumber_;
            _path = path_;
            _manifest = manifest_;
            _size = size_;
        }

        public string path { get { return _path; } }
        public string name { get { return _name; } }
        public string category { get { return _category; } }
        public string groupName { get { return _category; } }
        public int includeNumber { get { return _includeNumber; } }
        public int version { get { return _includeNumber; } }
        public string manifest { get { return _manifest; } }
        public long size { get { return _size; } }

        /// <summary>
        /// Decodes _manifest as Base64, so it needs the form UnpackManifest leaves behind, as in
        /// pack records written by SaveStorageCoroutine.
        /// </summary>
        public PRITALIX.AssetBundle.AssetBundlePack GetPack()
        {
            return PRITALIX.AssetBundle.ManifestData.NewWithBase64String<PRITALIX.AssetBundle.AssetBundlePack>(_manifest);
        }

        /// <summary>
        /// Rewrites _manifest in place: it expects the compressed form, expands it, then stores the
        /// ASCII bytes of the result as Base64.
        /// </summary>
        public void UnpackManifest()
        {
            _manifest = PRITALIX.AssetBundle.ManifestData.FromCompressedString(_manifest);
            _manifest = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(_manifest));
        }

        /// <summary>
        /// All three loaders read a file with Config.EncryptStorage passed through and parse it as
        /// an Info, returning null when the read fails; this one maps path through
        /// GetAssetBundleStoragePath as given.
        /// </summary>
        public static Info LoadStorage(string path)
        {
            string json;
            if (PRITALIX.FileUtility.ReadString(UUResources.GetAssetBundleStoragePath(path), out json, PRITALIX.AssetBundle.Config.EncryptStorage))
            {
                return PRITALIX.JWData.CreateWithJsonString<Info>(json);
            }
            return null;
        }
        /// <summary>
        /// Appends ".uuabi" to the storage path built from group and name.
        /// </summary>
        public static Info LoadStorage(string groupName, string name)
        {
            string json;
            if (PRITALIX.FileUtility.ReadString(UUResources.GetAssetBundleStoragePath(groupName, name) + ".uuabi", out json, PRITALIX.AssetBundle.Config.EncryptStorage))
            {
                return PRITALIX.JWData.CreateWithJsonString<Info>(json);
            }
            return null;
        }
        /// <summary>
        /// Treats path as relative to the asset bundle directory; when path is already absolute,
        /// Path.Combine returns it unchanged.
        /// </summary>
        public static Info LoadStorageWithPlainPath(string path)
        {
            path = Path.Combine(PRITALIX.DeviceInfo.assetBundleDirectory, path);
            string json;
            if (PRITALIX.FileUtility.ReadString(path, out json, PRITALIX.AssetBundle.Config.EncryptStorage))
            {
                return PRITALIX.JWData.CreateWithJsonString<Info>(json);
            }
            return null;
        }

        /// <summary>
        /// The file name is stored under the key "filename". On read, a ".uuma" extension is
        /// dropped, e.g. "ui.uuma" becomes "ui", which also keeps that entry out of the .uupk
        /// filter in the outer PropertyProcess.
        /// </summary>
        protected override void PropertyProcess(PRITALIX.JWData.PropertyProcessor proc, PRITALIX.JWData parent)
        {
            base.PropertyProcess(proc, parent);
            proc.Property<string>("path", ref _path, string.Empty);
            proc.Property<int>("includeNumber", ref _includeNumber, 0);
            proc.Property<string>("filename", ref _name, string.Empty);
            proc.Property<string>("manifest", ref _manifest, string.Empty);
            proc.Property<string>("category", ref _category, string.Empty);
            if (proc.isReader)
            {
                string ext = System.IO.Path.GetExtension(_name);
                if (ext == ".uuma")
                {
                    _name = Path.GetFileNameWithoutExtension(_name);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("[Info: category={0}, name={1} includeNumber={2} path={3}]", 
                new object[] { category, name, includeNumber, path });
        }
    }

    /// <summary>
    /// Pairs an entry with its pack, decoded once in the constructor, so the entry's manifest must
    /// already be Base64.
    /// </summary>
    public struct PackInfo
    {
        private Info _info;
        private AssetBundlePack _pack;

        public PackInfo(Info info_)
        {
            _info = info_;
            _pack = info_.GetPack();
        }
        public Info info { get { return _info; } }
        public AssetBundlePack pack { get { return _pack; } }
    }

    /// <summary>
    /// FID names the storage file and PID the JSON key; both use the same text.
    /// </summary>
    const string FID_latestIncludeNumber = "latestIncludeNumber";

    const string PID_latestIncludeNumber = "latestIncludeNumber";
    const string PID_list = "list";
    private AssetBundleInfos _infos;

    /// <summary>
    /// Holds -1 while not loaded; the getter then reads the file, and both delete paths set it back
    /// to -1 to force a fresh read.
    /// </summary>
    private static int s_latestIncludeNumber = -1;
    /// <summary>
    /// Loads once and caches: a missing file or text that is not an integer gives 0. Unlike
    /// RefreshLatestIncludeNumberFromStorage, it never creates the file.
    /// </summary>
    public static int latestIncludeNumber
    {
        get
        {
            if (s_latestIncludeNumber < 0)
            {
                string latestIncludeNumber;
                if (FileUtility.ReadPersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, out latestIncludeNumber, Config.EncryptStorage))
                {
                    if (!int.TryParse(latestIncludeNumber, out s_latestIncludeNumber))
                    {
                        s_latestIncludeNumber = 0;
                    }
                }
                else
                {
                    s_latestIncludeNumber = 0;
                }
            }
            return s_latestIncludeNumber;
        }
    }

    /// <summary>
    /// Ignores the cache and rereads the file; when the file is missing it caches 0 and writes "0"
    /// so the file exists afterwards.
    /// </summary>
    public static void RefreshLatestIncludeNumberFromStorage()
    {
        string latestIncludeNumber;
        if (FileUtility.ReadPersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, out latestIncludeNumber, Config.EncryptStorage))
        {
            if (!int.TryParse(latestIncludeNumber, out s_latestIncludeNumber))
            {
                s_latestIncludeNumber = 0;
            }
        }
        else
        {
            s_latestIncludeNumber = 0;

            WriteLatestIncludeNumber();
        }
    }

    /// <summary>
    /// Persists the cached number as decimal text to the same file the getter and refresh read.
    /// </summary>
    static void WriteLatestIncludeNumber()
    {
        FileUtility.WritePersistentString(DeviceInfo.assetBundleDirectory, FID_latestIncludeNumber, s_latestIncludeNumber.ToString(), Config.EncryptStorage, true);
    }

    public AssetBundleInfos infos { get { return _infos; } }

    /// <summary>
    /// Reading merges into _infos; writing emits the cached latestIncludeNumber and, when _infos
    /// exists, every entry as a list.
    /// </summary>
    protected override void PropertyProcess(PropertyProcessor proc, JWData parent)
    {
        if (proc.isReader)
        {
            int latestIncludeNumber = 0;
            proc.Property(PID_latestIncludeNumber, ref latestIncludeNumber, 0);

            // The whole incoming list is accepted only if its number is at least the stored one:
            // e.g. stored 5, incoming 4 skips everything; incoming 5 or 6 is merged and becomes
            // the cached value. Reading the property may load the file first.
            if (latestIncludeNumber >= MUAssetBundleInfos.latestIncludeNumber)
            {
                s_latestIncludeNumber = latestIncludeNumber;

                // Entries are merged into any existing _infos, so repeated reads accumulate rather
                // than replace.
                var list = new JWDataList<Info>();
                proc.DataProperty(PID_list, ref list, parent);

                if (_infos == null)
                {
                    _infos = new AssetBundleInfos();
                }

                foreach (Info info in list)
                {
                    var ext = System.IO.Path.GetExtension(info.name);

                    // Only pack entries are kept; bundle records live as separate files written by
                    // SaveStorageCoroutine.
                    if (ext != ".uupk") continue;

                    IAssetBundleInfo addedInfo;
                    if (_infos.TryGetValue(info.category, info.name, out addedInfo))
                    {
                        // The cast holds because this method is the only code here that fills the
                        // private _infos, always with Info.
                        Info addedInfoCasted = (Info)addedInfo;

                        // With equal include numbers the incoming entry replaces the old one; a
                        // lower number leaves the old entry in place.
                        if (addedInfoCasted.includeNumber <= info.includeNumber)
                        {
                            _infos.Remove(addedInfoCasted.category, addedInfoCasted.name); // 上書き
                            _infos.Add(info.category, info.name, info);
                        }
                    }
                    else
                    {
                        _infos.Add(info.category, info.name, info);
                    }
                }
            }
        }
        else
        {
            proc.Property(PID_latestIncludeNumber, ref s_latestIncludeNumber, 0);

            if (_infos != null)
            {
                var list = new JWDataList<Info>();

                foreach (IAssetBundleInfo info in _infos.AllValues)
                {
                    list.Add((Info)info);
                }
                proc.DataProperty(PID_list, ref list, this);
            }
        }
    }

    /// <summary>
    /// Removes the "AssetBundle" persistent directory synchronously and resets the cache so the
    /// next access reloads it or defaults to 0.
    /// </summary>
    public static void DeleteStorageImmediate()
    {
        PRITALIX.FileUtility.DeletePersistentDirectory("AssetBundle", Config.EncryptStorage);
        s_latestIncludeNumber = -1;
    }

    public static bool ExistsStorage()
    {
        string directory = PRITALIX.FileUtility.GetPersistentFilePath(PRITALIX.DeviceInfo.assetBundleDirectory, Config.EncryptStorage);
        return System.IO.Directory.Exists(directory);
    }

    /// <summary>
    /// Writes a CacheClear flag first and removes it only after a finished deletion, so a flag left
    /// behind marks a clear that did not complete. Runs DeleteStorage on MUGameManager's coroutines
    /// behind a progress dialog; on success it shows a result dialog and hands completion to it.
    /// </summary>
    public static void StartDeleteStorageProcedure(System.Action completion = null)
    {
        MUStorageParam<MUGameParam>.Write("CacheClear", 1);

        System.Action<float> setProgress;
        UUAsyncHandle handle = UUAsyncHandle.New();

        MUDialogs.ShowProgress("キャッシュ削除", "キャッシュ削除中です...", out setProgress, null, null, null, true);

        MUGameManager.instance.StartCoroutine(DeleteStorage(handle, (bool finished) =>
        {
            if (finished)
            {
                MUStorageParam<MUGameParam>.Delete("CacheClear");
                MUDialogs.Show("キャッシュ削除", "キャッシュが削除されました", completion, "OK", null, null, null);
            }
        }, (float pv) =>
        {
            setProgress(pv);
        }));
    }

    /// <summary>
    /// Deletes files, then directories deepest first, then the root, so the frame keeps updating
    /// between deletions. totalCount adds 1 for the root: e.g. 90 files and 9 directories give 100.
    /// Cancel stops midway and reports false, leaving what is already deleted gone. progress must
    /// not be null; completion may be.
    /// </summary>
    static IEnumerator DeleteStorage(UUIAsyncHandle handle, System.Action<bool> completion, System.Action<float> progress)
    {
        string directory = FileUtility.GetPersistentFilePath(DeviceInfo.assetBundleDirectory, Config.EncryptStorage);
        if (!System.IO.Directory.Exists(directory))
        {
            if (completion != null) completion(true);
            yield break;
        }

        string[] resFiles = System.IO.Directory.GetFiles(directory, "*", System.IO.SearchOption.AllDirectories);
        string[] resDirs = System.IO.Directory.GetDirectories(directory, "*", System.IO.SearchOption.AllDirectories);
        int totalCount = resFiles.Length + resDirs.Length + 1;

        float time = UnityEngine.Time.realtimeSinceStartup;
        // Reports progress for each item and returns true once at least 1/30 s of real time has
        // passed since the last yield, restarting the clock.
        System.Func<int, bool> checkYieldReturn = count =>
        {
            progress(count / (float)totalCount);

            if (UnityEngine.Time.realtimeSinceStartup - time >= 0.033333333f)
            {
                time = UnityEngine.Time.realtimeSinceStartup;
                return true;
            }
            else
            {
                return false;
            }
        };

        int dealtCount = 0;

        foreach (var filePath in resFiles)
        {
            if (handle.isCancel)
            {
                if (completion != null) completion(false);
                yield break;
            }
            if (checkYieldReturn(dealtCount))
            {
                yield return null;
            }

            System.IO.File.Delete(filePath);
            dealtCount += 1;
        }

        // Longest path first, so each nested directory is removed before its parent; the
        // non-recursive Directory.Delete below needs the directory empty.
        Array.Sort(resDirs, delegate (string a, string b) {
            return (a.Length < b.Length) ? 1 : (a.Length > b.Length) ? -1 : 0;
        }); // 長い順に並び変え

        foreach (var dirPath in resDirs)
        {
            if (handle.isCancel)
            {
                if (completion != null) completion(false);
                yield break;
            }
            if (checkYieldReturn(dealtCount))
            {
                yield return null;
            }

            if (System.IO.Directory.Exists(dirPath)) System.IO.Directory.Delete(dirPath);
            dealtCount += 1;
        }

        // The recursive delete removes anything still left under the root.
        if (System.IO.Directory.Exists(directory)) System.IO.Directory.Delete(directory, true);

        progress(1);
        // Resets the cache because the stored number was deleted along with the directory.
        s_latestIncludeNumber = -1;
        if (completion != null) completion(true);
    }

    /// <summary>
    /// Writes a record for each stored pack and for each bundle its manifest lists, leaving alone
    /// records whose stored include number is already at least as high. Progress is entries done
    /// over _infos.TotalCount, cancel is checked after each entry, and yields come about every 0.05
    /// s. progress and completion are called without null checks. A null _infos reports completion
    /// at once without writing the number.
    /// </summary>
    public IEnumerator SaveStorageCoroutine(UUIAsyncHandle handle, System.Action<float> progress, System.Action<bool> completion)
    {
        if (_infos == null)
        {
            progress(1.0f);
            completion(true);
            yield break;
        }

        float time = UnityEngine.Time.realtimeSinceStartup;
        int count = 0;
        System.Func<bool> checkYieldReturn = () =>
        {
            if (UnityEngine.Time.realtimeSinceStartup - time >= 0.05f)
            {
                time = UnityEngine.Time.realtimeSinceStartup;
                return true;
            }
            return false;
        };
        int fileCount = 0;

        foreach (var groupPair in _infos)
        {
            foreach (var infoPair in groupPair.Value)
            {
                // Values that are not Info are skipped but still counted for progress.
                Info info = infoPair.Value as Info;
                if (info == null) continue;

                string fileExt = System.IO.Path.GetExtension(infoPair.Key);
                string packPath = string.Empty;
                string subPath = string.Empty;
                string packName = string.Empty;
                
                if (fileExt == ".uupk")
                {
                    // Converts the manifest to Base64 before the pack record is written, so the
                    // saved record holds the form GetPack and PackInfo decode.
                    info.UnpackManifest();

                    AssetBundlePack pack = PRITALIX.AssetBundle.ManifestData.NewWithBase64String<AssetBundlePack>(info.manifest);

                    string packExt = System.IO.Path.GetExtension(infoPair.Key);
                    packName = System.IO.Path.GetFileNameWithoutExtension(infoPair.Key);
                    // The record path is the storage path for the group and the extension-less
                    // name, plus the extension and ".uuabi": e.g. "chara.uupk" gives the path for
                    // "chara" plus ".uupk.uuabi", which is the pattern
                    // GetNotDownloadedStorageInfos searches for.
                    packPath = UUResources.GetAssetBundleStoragePath(groupPair.Key, packName);
                    packPath += packExt + ".uuabi";
                    string packDirectory = System.IO.Path.GetDirectoryName(packPath);

                    // A missing or older pack record triggers a check of every bundle; a current
                    // one skips straight to rewriting the pack record.
                    if (!CheckExisting(packPath, info))
                    {
                        FileUtility.DeleteFile(packPath);
                        foreach (AssetBundleManifestData manifest in pack.assetBundleManifests)
                        {
                            string abName = manifest.assetBundleName;

                            MUAssetBundleInfos.Info subInfo = 
                                new MUAssetBundleInfos.Info(pack.groupName, abName, info.includeNumber, info.name, manifest.ToBase64String(), manifest.size);
                            string subJson = subInfo.GetJson();

                            string subExt = System.IO.Path.GetExtension(abName);
                            string subName = System.IO.Path.GetFileNameWithoutExtension(abName);
                            subPath = UUResources.GetAssetBundleStoragePath(pack.groupName, subName);
                            subPath += subExt + ".uuabi";
                            string subDirectory = System.IO.Path.GetDirectoryName(subPath);

                            // Each bundle record carries the pack's include number, so a newer
                            // pack makes every bundle record older and due for rewrite.
                            if (!CheckExisting(subPath, subInfo))
                            { 
                                // A new or newer record deletes both the old record and the bundle
                                // data file at the bundle's storage path, before the fresh record
                                // is written.
                                string subAssetPath = UUResources.GetAssetBundleStoragePath(pack.groupName, abName);

                                FileUtility.DeleteFile(subPath);
                                FileUtility.DeleteFile(subAssetPath);

                                if (!Directory.Exists(subDirectory))
                                {
                                    Directory.CreateDirectory(subDirectory);
                                }

                                FileUtility.WriteString(subPath, subJson, Config.EncryptStorage, true);

                                fileCount += 1;
                            }
                        }
                    }

                    // The pack record is rewritten on every pass, even when CheckExisting found it
                    // current.
                    string json = info.GetJson();
                    if (!Directory.Exists(packDirectory))
                    {
                        Directory.CreateDirectory(packDirectory);
                    }

                    FileUtility.WriteString(packPath, json, Config.EncryptStorage, true);

                    fileCount += 1;
                }

                count += 1;
                progress(count / (float)_infos.TotalCount);
                if (handle.isCancel)
                {
                    completion(false);
                    yield break;
                }
                if (checkYieldReturn())
                {
                    yield return null;
                }
            }
        }

        // Persists the latest number only after every entry was processed; a cancelled run leaves
        // the old file.
        WriteLatestIncludeNumber();

        progress(1.0f);
        completion(true);
    }

    /// <summary>
    /// Loads the pack record, deletes each listed bundle's record and data file when present, then
    /// the record file at path; returns false when the record cannot be read.
    /// </summary>
    bool DeletePackageFiles(string path)
    {
        Info packFile = Info.LoadStorage(path);
        if (packFile != null)
        {
            AssetBundlePack pack = ManifestData.NewWithBase64String<AssetBundlePack>(packFile.manifest);

            foreach (AssetBundleManifestData manifest in pack.assetBundleManifests)
            {
                string abps = manifest.assetBundleName + ".uuabi";
                string subPath = UUResources.GetAssetBundleStoragePath(pack.groupName, abps);
                string subAssetPath = UUResources.GetAssetBundleStoragePath(pack.groupName, manifest.assetBundleName);

                if(File.Exists(subPath))
                    File.Delete(subPath);

                if (File.Exists(subAssetPath))
                    File.Delete(subAssetPath);
            }

            File.Delete(path);
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when a record exists and its include number is at least the new one: e.g. stored 3
    /// vs new 3 keeps it, stored 2 vs new 3 returns false. A missing or unreadable file also gives
    /// false, so the caller rewrites it.
    /// </summary>
    bool CheckExisting(string path, Info info)
    {
        if (File.Exists(path))
        {
            var storageInfo = Info.LoadStorageWithPlainPath(path);
            if (storageInfo != null)
            {
                return storageInfo.includeNumber >= info.includeNumber;
            }
        }
        return false;
    }


    // 未ダウンロードのストレージのAssetBundleInfosを生成し、コールバック渡し
    public static IEnumerator GetNotDownloadedStorageInfos(
        UUIAsyncHandle handle, 
        List<PackInfo> packInfos, 
        System.Action<bool> completion, 
        System.Action<float> progress
    )
    {
        // Appends to the caller's packInfos without clearing it, one PackInfo for each stored pack
        // record whose include number exceeds the number in its .ver file.
        string rootDir = FileUtility.GetPersistentFilePath(DeviceInfo.assetBundleDirectory, Config.EncryptStorage);
        // Finds every stored pack record. A missing root directory means there is nothing to list.
        if (!Directory.Exists(rootDir))
        {
            if (completion != null) completion(true);
            yield break;
        }
        var filePaths = Directory.GetFiles(rootDir, "*.uupk.uuabi", SearchOption.AllDirectories);

        float time = UnityEngine.Time.realtimeSinceStartup;
        // Reports progress per record and yields about every 0.1 s of real time.
        System.Func<int, bool> checkYieldReturn = (int count) =>
        {
            progress(count / (float)filePaths.Length);

            if (UnityEngine.Time.realtimeSinceStartup - time >= 0.1f)
            {
                time = UnityEngine.Time.realtimeSinceStartup;
                return true;
            }
            return false;
        };

        int i = 0;
        foreach (string filePath in filePaths)
        {
            if (handle.isCancel)
            {
                if (completion != null) completion(false);
                yield break;
            }
            if (checkYieldReturn(i))
            {
                yield return null;
            }

            string json;
            if (PRITALIX.FileUtility.ReadString(filePath, out json, PRITALIX.AssetBundle.Config.EncryptStorage))
            {
                Info info = JWData.CreateWithJsonString<Info>(json);
                if (info != null)
                {
                    // Only the last extension is swapped: "chara.uupk.uuabi" becomes
                    // "chara.uupk.ver".
                    string versionPath = System.IO.Path.ChangeExtension(filePath, ".ver");
                    int version = UUResources.ReadAssetBundleVersion(versionPath);

                    if (info.version > version)
                    {
                        // PackInfo decodes the pack's manifest right here.
                        packInfos.Add(new PackInfo(info));
                    }
                }
            }
            ++i;
        }
        if (completion != null) completion(true);
    }
}
