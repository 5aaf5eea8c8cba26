// Stand-in for the Android (Java) side of the app, not rebuilt: the launcher's download manager
// com.pelbefen.vrlauncher.manager.ApkDownloadMgr, with the methods the scripts call on it by name. It keeps in
// memory the download tasks it is asked for (nothing is fetched: a task waits until paused, resumed or deleted;
// billing answers unpaid, so a priced video is refused), the installed apps (none at start), play records and photo
// adjustments, and lists local videos and photos from the files under <UNITY_DATA_ROOT>/sdcard/Movies and
// <UNITY_DATA_ROOT>/sdcard/Pictures. It installs and launches nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using com.unity3d.player;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace com.pelbefen.vrlauncher.manager
{
    [JavaClass("com.pelbefen.vrlauncher.manager.ApkDownloadMgr")]
    public class ApkDownloadMgr
    {
        public const int WAITING = 0;
        public const int PAUSE = 2;
        public const int SUCCESS = 3;

        public const int TYPE_APP = 1;
        public const int TYPE_GAME = 2;
        public const int TYPE_VIDEO = 3;
        public const int TYPE_GALLERY = 4;

        // Replies of the create calls (the return value) and of the notify that follows them.
        public const int RET_CREATE_OK = 0;
        public const int RET_CREATE_DOWNLOAD_SUCCESS = 10000;
        public const int RET_CREATE_DOWNLOAD_ALREADY_EXIST = 10002;
        public const int RET_CREATE_DOWNLOAD_JSON_ERROR = 10003;
        public const int RET_CREATE_DOWNLOAD_FETCHURL_ERROR = 10006;

        // Replies of resumeDownloadTask: 0 goes on, 4 the task is not there (download again).
        public const int RESUME_OK = 0;
        public const int RESUME_NOT_EXIST = 4;

        // Replies of getInstallState.
        public const int NOT_INSTALLED = -1;
        public const int STATE_INSTALL = 9;
        public const int STATE_UPDATE = 10;

        private class Task
        {
            public int id;
            public int type;
            public string key;
            public string title;
            public JObject userData;
            public string url;
            public long size;
            public int state;
            public int progress;
            public string start;
            public string finish = "";
        }

        private static readonly ApkDownloadMgr instance = new ApkDownloadMgr();
        private static List<Task> tasks;
        private static int nextId;
        private static List<JObject> installed;
        private static Dictionary<string, string> playRecords;
        private static Dictionary<string, JObject> photoAdjust;

        static ApkDownloadMgr() { Reset(); }

        // Stand-in only: back to the state at start (no tasks, nothing installed, no records).
        public static void Reset()
        {
            tasks = new List<Task>();
            nextId = 1;
            installed = new List<JObject>();
            playRecords = new Dictionary<string, string>();
            photoAdjust = new Dictionary<string, JObject>();
        }

        public static string MoviesPath { get { return Path.Combine(MainActivity.DataRoot, "sdcard", "Movies"); } }

        public static string PicturesPath { get { return Path.Combine(MainActivity.DataRoot, "sdcard", "Pictures"); } }

        private static string DownloadPath { get { return Path.Combine(MainActivity.Instance.getDownloadCachePath(), "download"); } }

        public static ApkDownloadMgr getInstance() { return instance; }

        // ---- installed apps ----

        // Stand-in only: an app that is on the box.
        public static void AddInstalledApp(string appId, string packageName, string title, int versionCode, int type)
        {
            installed.RemoveAll(a => (string)a["packagename"] == packageName);
            installed.Add(new JObject {
                { "appId", appId }, { "appKey", 0 }, { "title", title }, { "packagename", packageName },
                { "versionCode", versionCode }, { "versionname", "" }, { "type", type }, { "fileSize", 0L },
                { "downloadUrl", "" }, { "packageType", 0 }, { "remoteVersion", "" }, { "controlUrl", "" },
                { "displayMode", "" }
            });
        }

        // -1 not installed, 9 installed, 10 an older version is installed.
        public static int getInstallState(string packageName, int versionCode)
        {
            JObject app = installed.FirstOrDefault(a => (string)a["packagename"] == packageName);
            if (app == null)
                return NOT_INSTALLED;
            return (int)app["versionCode"] < versionCode ? STATE_UPDATE : STATE_INSTALL;
        }

        public static string getInstallApps()
        {
            return new JArray(installed).ToString(Formatting.None);
        }

        public int launchApp(string packageName, string data, bool isSDRemounted) { return 0; }

        // ---- download tasks ----

        public int createAppTask(string json)
        {
            JObject app = Parse(json);
            if (app == null)
                return Created(RET_CREATE_DOWNLOAD_JSON_ERROR);
            JObject userData = new JObject {
                { "mAppkey", Int(app, "appKey") }, { "mAppId", Str(app, "appId") }, { "pkgName", Str(app, "packagename") },
                { "versioncode", Int(app, "versionCode") }, { "packageType", Int(app, "packageType") },
                { "aRemoteVersion", Str(app, "remoteVersion") }
            };
            int type = Int(app, "type") == TYPE_GAME ? TYPE_GAME : TYPE_APP;
            return AddTask(type, Str(app, "packagename"), Str(app, "title") + ".apk", userData,
                Str(app, "downloadUrl"), Long(app, "fileSize"));
        }

        public int createVideoTask(string priceJson, string json)
        {
            JObject video = Parse(json);
            if (video == null)
                return Created(RET_CREATE_DOWNLOAD_JSON_ERROR);
            // Billing answers unpaid: the download address of a priced album cannot be had.
            JArray prices = Parse(priceJson)?["prices"] as JArray;
            if (prices != null && prices.Any(p => p.Value<int?>("price") > 0))
                return Created(RET_CREATE_DOWNLOAD_FETCHURL_ERROR);
            JObject userData = new JObject {
                { "albumnId", Int(video, "albumId") }, { "videoId", Int(video, "videoId") }, { "mode", Int(video, "mode") },
                { "poster", Str(video, "poster") }, { "mSubTitleInfos", Str(video, "subtitles") }, { "udid", "" }
            };
            return AddTask(TYPE_VIDEO, Int(video, "albumId").ToString(), Str(video, "fileName") + ".mp4", userData, "", 0);
        }

        public int createPhotoTask(string json)
        {
            JObject photo = Parse(json);
            if (photo == null)
                return Created(RET_CREATE_DOWNLOAD_JSON_ERROR);
            int authorId;
            int.TryParse(Str(photo, "mAuthorId"), out authorId);
            string url = Str(photo, "url");
            string ext = Path.GetExtension(url.Split('?')[0]);
            JObject userData = new JObject {
                { "mId", Int(photo, "id") }, { "mAuthorId", authorId }, { "mAuthorName", Str(photo, "authorName") },
                { "mDescription", Str(photo, "description") }, { "mType", Str(photo, "type") }, { "poster", url },
                { "mode", Int(photo, "mode") }
            };
            return AddTask(TYPE_GALLERY, Int(photo, "id").ToString(), Str(photo, "title") + (ext == "" ? ".jpg" : ext),
                userData, url, Long(photo, "filesize"));
        }

        public int createLaunchUpdateTask(string downloadUrl, long filesize)
        {
            JObject userData = new JObject {
                { "mAppkey", 0 }, { "mAppId", "" }, { "pkgName", "com.pelbefen.vrlauncher" }, { "versioncode", 0 },
                { "packageType", 0 }, { "aRemoteVersion", "" }
            };
            return AddTask(TYPE_APP, "com.pelbefen.vrlauncher", "VRLauncher.apk", userData, downloadUrl, filesize);
        }

        // A JSON array of download records, in queue order.
        public string getDownloadList(bool isRealTime)
        {
            return new JArray(tasks.Select(Record)).ToString(Formatting.None);
        }

        // One record by bean key (package name, album id or photo id); "" when there is none.
        public string getDownloadInfo(string beankey)
        {
            Task task = tasks.FirstOrDefault(t => t.key == beankey);
            return task == null ? "" : Record(task).ToString(Formatting.None);
        }

        public void startDownloadTaskFirst(int taskId)
        {
            Task task = Find(taskId);
            if (task != null) {
                tasks.Remove(task);
                tasks.Insert(0, task);
            }
        }

        public void pauseDownloadTask(int taskId)
        {
            Task task = Find(taskId);
            if (task != null && task.state != SUCCESS)
                task.state = PAUSE;
        }

        public int resumeDownloadTask(int taskId)
        {
            Task task = Find(taskId);
            if (task == null)
                return RESUME_NOT_EXIST;
            if (task.state != SUCCESS)
                task.state = WAITING;
            return RESUME_OK;
        }

        public void deleteDownloadTask(int taskId)
        {
            tasks.RemoveAll(t => t.id == taskId);
        }

        // Stand-in only: moves a task on, as the download would; at 3 (finished) Unity is told, as the Java side does.
        public static void SetTaskState(int downloadId, int state, int progress)
        {
            Task task = Find(downloadId);
            if (task == null)
                return;
            task.state = state;
            task.progress = progress;
            if (state == SUCCESS) {
                task.finish = Now();
                UnityPlayer.UnitySendMessage(MainActivity.UNITY_OBJECT, "notifyDownloadFinished",
                    new JArray(task.key, task.type.ToString()).ToString(Formatting.None));
            }
        }

        private static int AddTask(int type, string key, string title, JObject userData, string url, long size)
        {
            if (tasks.Any(t => t.type == type && t.key == key))
                return Created(RET_CREATE_DOWNLOAD_ALREADY_EXIST);
            tasks.Add(new Task {
                id = nextId++, type = type, key = key, title = title, userData = userData, url = url, size = size,
                state = WAITING, start = Now()
            });
            Created(RET_CREATE_DOWNLOAD_SUCCESS);
            return RET_CREATE_OK;
        }

        // The outcome of a create call reaches Unity through notifyDownloadErrorCallback (10000 is success).
        private static int Created(int code)
        {
            UnityPlayer.UnitySendMessage(MainActivity.UNITY_OBJECT, "notifyDownloadErrorCallback", code.ToString());
            return code;
        }

        private static JObject Record(Task t)
        {
            return new JObject {
                { "downloadId", t.id }, { "mUserData", t.userData.ToString(Formatting.None) }, { "mTitle", t.title },
                { "starttime", t.start }, { "finishtime", t.finish }, { "mPath", DownloadPath }, { "mFileSize", t.size },
                { "downloadUrl", t.url }, { "downloadType", t.type }, { "downloadSpeed", 0L }, { "state", t.state },
                { "errorCode", 0 }, { "progress", t.progress }
            };
        }

        private static Task Find(int id) { return tasks.FirstOrDefault(t => t.id == id); }

        // ---- local videos and photos ----

        // Stereo mode from the file name's words (split at _ - . and blanks): "360" or "pano" is a panorama, and
        // "lr", "rl", "tb", "bt" the 3D order; 16 (2D) otherwise. Panorama with an order is 4-7, without one 17.
        private static int StereoModeOf(string fileName)
        {
            string[] words = Path.GetFileNameWithoutExtension(fileName).ToLowerInvariant().Split('_', '-', '.', ' ');
            bool pano = words.Contains("360") || words.Contains("pano");
            int order = Array.FindIndex(new[] { "lr", "rl", "tb", "bt" }, o => words.Contains(o));
            if (order < 0)
                return pano ? 17 : 16;
            return pano ? order + 4 : order;
        }

        private static IEnumerable<string> Files(string folder, params string[] extensions)
        {
            if (!Directory.Exists(folder))
                return new string[0];
            return Directory.GetFiles(folder).Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f);
        }

        // Led by one LOCAL_FRAME entry (vType -1, 2D) while any video download task exists: the tile of the download list.
        public string getLocalVideoList()
        {
            var frame = tasks.Any(t => t.type == TYPE_VIDEO) ? new[] { new JObject {
                    { "vName", "" }, { "vType", -1 }, { "videoPath", "" }, { "postUrl", "" }, { "albumnId", "" }, { "sVid", "" },
                    { "mode", 16 }, { "subId", "" } } } : new JObject[0];
            var list = frame.Concat(Files(MoviesPath, ".mp4", ".mkv", ".mov", ".avi", ".3gp", ".mpg", ".rmvb", ".flv", ".wmv", ".dts", ".m4v", ".rmf", ".ts")
                .Select(f => new JObject {
                    { "vName", Path.GetFileName(f) }, { "vType", 0 }, { "videoPath", f }, { "postUrl", "" },
                    { "albumnId", "" }, { "sVid", Path.GetFileName(f) }, { "mode", StereoModeOf(f) }, { "subId", "" }
                }));
            return new JArray(list).ToString(Formatting.None);
        }

        // Deletes the local video of that file name and tells Unity the local videos changed.
        public void deleteVideoObject(string vId)
        {
            string path = Path.Combine(MoviesPath, vId);
            if (File.Exists(path)) {
                File.Delete(path);
                UnityPlayer.UnitySendMessage(MainActivity.UNITY_OBJECT, "notifyLocalVideoChange", "0");
            }
        }

        public string getLocalGallery()
        {
            var list = Files(PicturesPath, ".jpg", ".jpeg", ".png").Select(f => {
                JObject adjust;
                photoAdjust.TryGetValue(f, out adjust);
                return new JObject {
                    { "filepath", f }, { "title", Path.GetFileNameWithoutExtension(f) },
                    { "createTime", new DateTimeOffset(File.GetLastWriteTimeUtc(f)).ToUnixTimeMilliseconds() },
                    { "mode", StereoModeOf(f) }, { "comeFrom", 1 }, { "mId", 0 }, { "mAuthorId", 0 }, { "mAuthorName", "" },
                    { "mDescription", "" }, { "poster", f }, { "tags", "" },
                    { "adjustMode", adjust == null ? 0 : Int(adjust, "adjustMode") },
                    { "adjustParallax", adjust == null ? 0.0 : (double)adjust["adjustParallax"] },
                    { "lastModify", adjust == null ? 0L : Long(adjust, "lastModify") }
                };
            });
            return new JArray(list).ToString(Formatting.None);
        }

        // Keeps the viewer's mode and parallax for that photo file.
        public int updateLocalPhoto(string json)
        {
            JObject photo = Parse(json);
            if (photo == null || Str(photo, "filepath") == "")
                return -1;
            photoAdjust[Str(photo, "filepath")] = new JObject {
                { "adjustMode", Int(photo, "adjustMode") }, { "adjustParallax", photo.Value<double?>("adjustParallax") ?? 0.0 },
                { "lastModify", Long(photo, "lastModify") }
            };
            return 0;
        }

        // ---- play records ----

        // Keeps the record as given, by its vId.
        public int insertOrReplaceHistory(string json)
        {
            JObject record = Parse(json);
            if (record == null)
                return -1;
            playRecords[Str(record, "vId")] = json;
            return 0;
        }

        // The record kept for that vId; "" when there is none.
        public string getPlayRecord(string vid)
        {
            string json;
            return vid != null && playRecords.TryGetValue(vid, out json) ? json : "";
        }

        // The poster of the downloaded video with that video id; "" when there is none.
        public string getPosterImage(string vid)
        {
            Task task = tasks.FirstOrDefault(t => t.type == TYPE_VIDEO && Int(t.userData, "videoId").ToString() == vid);
            return task == null ? "" : Str(task.userData, "poster");
        }

        // The signed-in user's id; 0 when nobody is signed in.
        public long getUserId() { return MainActivity.CurrentUserId; }

        // ---- JSON helpers ----

        private static JObject Parse(string json)
        {
            try {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return JObject.Load(reader);
            } catch (Exception) {
                return null;
            }
        }

        private static string Str(JObject o, string name) { return o.Value<string>(name) ?? ""; }

        private static int Int(JObject o, string name)
        {
            int value;
            return int.TryParse(Str(o, name), out value) ? value : 0;
        }

        private static long Long(JObject o, string name)
        {
            long value;
            return long.TryParse(Str(o, name), out value) ? value : 0;
        }

        private static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
    }
}
