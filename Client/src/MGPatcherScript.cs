/*
 * Drives a Unity patcher screen. After a one-second intro animation in Update, it fetches an
 * '&'-separated version list, over HTTP or from a local file, and works out which versions come
 * after the current one. It then downloads zip patches and applies them one step at a time; each
 * zip holds a conf.txt manifest plus whole files or delta streams read by RsyncNet's
 * DeltaStreamer. StartPatch runs on a worker thread while the PatchGame coroutine polls shared
 * progress fields every frame. The start_patching flag keeps steps from overlapping, and
 * current_version_string advances after each success; UnityEvents and ProgressPatch calls report
 * every stage.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Net;
using System.Security.Cryptography;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using RsyncNet.Delta;
using UnityEngine.Events;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

/// <summary>
/// RequireComponent makes Unity add a ProgressPatch alongside this component, which Start then
/// fetches into _PP.
/// </summary>
[Serializable, RequireComponent(typeof(ProgressPatch))]
public class MGPatcherScript : MonoBehaviour
{
    // управление разными событиями
    [Serializable]
    public class Server_Available : UnityEvent { }
    [Serializable]
    public class Server_Not_Available : UnityEvent { }
    [Serializable]
    public class Upgrade_Required : UnityEvent { }
    [Serializable]
    public class Upgrade_Not_Required : UnityEvent { }
    [Serializable]
    public class Download_Process : UnityEvent { }
    [Serializable]
    public class Update_Done : UnityEvent { }
    [Serializable]
    public class Error : UnityEvent { }

    // использование BitTorrent
    public bool use_BitTorrent = false;
    // игра является отдельной программой запускаемой из клиентского приложения для патчинга
    public bool is_separate_program = false;
    // режим работы офлайн
    public bool is_offline = false;
    // автоматический запуск поиска версий для обновления
    // и само обновление при этом
    public bool autostart_update = false;
    // управление событиями
    public Server_Available ServerAvailable;
    public Server_Not_Available ServerNotAvailable;
    public Upgrade_Required UpgradeRequired;
    public Upgrade_Not_Required UpgradeNotRequired;
    public Download_Process DownloadProcess;
    public Update_Done UpdateDone;
    public Error Error_;

    /// <summary>
    /// Folder that holds the game's data folder (the parent of Application.dataPath), set in Start;
    /// patches, the offline version file and CurrentVersion are all read and written here.
    /// </summary>
    [HideInInspector]
    private string _PATH;

    /// <summary>
    /// Fetched in Start from the same GameObject.
    /// </summary>
    private ProgressPatch _PP;
    /// <summary>
    /// Fetched in Awake and used only by DownloadFileTorrent to start the torrent download.
    /// </summary>
    private MGTorrent mgt;

    // стартовая версия игры в патче
    private string last_version_string = "1.0.0.0";
    // текущая версия игры
    private string current_version_string = "0.0.0b";
    // найденные или небходимые версии для обновления
    private string[] versions;
    // имя игровой сцены для запуска
    [HideInInspector]
    public string game_name;
    private int game_scene;
    // URL до патча
    private string patches_url = "http://host/Win/x64/";
    // URL до файла version
    private string version_url = "http://host/Win/x64/";
    // имя патчa стартовой версии
    private string start_patch_filename = "test_";
    // неизменяемая часть имени патча
    private string format_patch_name = ".patch";
    // автоматическая загрузка необходимого обновления
    private bool direct_update;
    // таймер для анимации
    private float timer_start = 0.0f;
    // автозапуск анимации запуска
    private bool is_start_update = false;

    // сообщения для обработки в корутине
    private int patch_progress = 0;
    /// <summary>
    /// These three are written by the patching thread through the StartPatch callback and read
    /// every frame by the PatchGame coroutine; patch_progress reaching 100 is the signal that the
    /// thread has finished.
    /// </summary>
    private int patch_key = 0;
    private string patch_text = string.Empty;
    // статус патчинга
    private bool start_patching = true;
    // ошибка потока патчинга
    private volatile System.Exception patch_exception = null;

    // формат патчей
    private string format_downloadFiles;
    private MGPatcherDatabase mgpd;

    // загрузка данных и установка параметров
    private void Awake()
    {
        // The asset named MGPatcher must exist under a Resources folder, since Resources.Load
        // returns null otherwise and the field copies below would throw.
        mgpd = (MGPatcherDatabase)Resources.Load("MGPatcher");

        mgt = GetComponent<MGTorrent>();

        // A separate program reads its current version from the CurrentVersion file in Start
        // instead, because _PATH is not set until then.
        if (!is_separate_program)
        {
            current_version_string = mgpd.current_version_string;
        }

        patches_url = mgpd.patches_url;
        version_url = mgpd.version_url;
        game_name = mgpd.game_name;
        game_scene = mgpd.game_scene;
        start_patch_filename = mgpd.start_patch_filename;
        direct_update = mgpd.direct_update;
        format_patch_name = mgpd.format_patch_name;
        Resources.UnloadAsset(mgpd);
        mgpd = null;
        Resources.UnloadUnusedAssets();

        // The validator is registered process-wide, so it applies to every WebClient and
        // HttpWebRequest call made by the patcher and by anything else in the process.
        ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(MyRemoteCertificateValidationCallback);
    }

    // обработка сертификатов
    public bool MyRemoteCertificateValidationCallback(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        // A certificate with no SSL policy error is accepted. A name mismatch or a missing
        // certificate is rejected at once. Otherwise, for each chain status other than
        // RevocationStatusUnknown, the chain is rebuilt with online revocation checks over the
        // whole chain and a one-minute URL timeout, and any failed rebuild rejects it.
        bool isOk = true;
        // If there are errors in the certificate chain, look at each error to determine the cause.
        if (sslPolicyErrors != SslPolicyErrors.None)
        {
            if ((sslPolicyErrors & (SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateNotAvailable)) != SslPolicyErrors.None)
            {
                return false;
            }
            for (int i = 0; i < chain.ChainStatus.Length; i++)
            {
                if (chain.ChainStatus[i].Status != X509ChainStatusFlags.RevocationStatusUnknown)
                {
                    chain.ChainPolicy.RevocationFlag = X509RevocationFlag.EntireChain;
                    chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
                    chain.ChainPolicy.UrlRetrievalTimeout = new TimeSpan(0, 1, 0);
                    chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
                    bool chainIsValid = chain.Build((X509Certificate2)certificate);
                    if (!chainIsValid)
                    {
                        isOk = false;
                    }
                }
            }
        }
        return isOk;
    }


    private void Start()
    {
        _PP = gameObject.GetComponent<ProgressPatch>();
        // In a player build, Application.dataPath is the data folder, so its parent is the folder
        // next to it that the patcher works in.
        _PATH = Directory.GetParent(Application.dataPath).ToString();
        if (is_separate_program)
        {
            // This must run after _PATH is set; the first version check in Update compares the
            // list against this value.
            current_version_string = LoadCurrentVersionFromFile();
        }
    }

    /// <summary>
    /// For the first second, accumulated frame time animates the progress bar from 0 to 100, and a
    /// final frame that overshoots is shown as 100. After that, DownloadVersion runs once; if it
    /// throws, is_start_update stays true and the call is retried on the next frame.
    /// </summary>
    private void Update()
    {
        // автозапуск поиска версии и применения обновления если это необходимо
        if (timer_start < 1)
        {
            timer_start += Time.deltaTime;
            if (timer_start * 100 <= 100)
            {
                if (_PP != null)
                {
                    _PP.ProgressBar(timer_start * 100);
                    _PP.StatusUpdate(0, string.Empty);
                }
            }
            else
            {
                if (_PP != null)
                {
                    _PP.ProgressBar(100);
                }
            }
            is_start_update = true;
        }
        else
        {
            if (is_start_update)
            {
                try
                {
                    DownloadVersion();
                    is_start_update = false;
                }
                catch
                {
                    if (_PP != null)
                        _PP.errorText(1, string.Empty);
                }
            }
        }
    }

    // загрузка версии игрового файла из файла
    private string LoadCurrentVersionFromFile()
    {
        // The file must hold only the version text, because it is returned unchanged and
        // CheckVersion compares it exactly; a missing file makes File.ReadAllText throw out of
        // Start.
        string currentVersion = File.ReadAllText(Path.Combine(_PATH, "CurrentVersion"));

        return currentVersion;
    }

    // разбирает входящую строку на переменные
    private string[] TranscriptVersions(string versions_string)
    {
        // Splits on '&', keeping order and empty pieces: "1.0&1.1&1.2" gives ["1.0", "1.1",
        // "1.2"], "1.0&" gives ["1.0", ""], and text with no '&' gives a one-element array.
        string svr = versions_string;
        string sv = string.Empty;
        string[] vr = new string[versions_string.Count(c => c == '&') + 1];

        int qt = 0;
        while (svr.IndexOf('&') != -1)
        {
            int x = svr.IndexOf('&');
            sv = svr.Remove(x, svr.Length - x);
            vr[qt] = sv;
            svr = svr.Remove(0, x + 1);
            qt++;
        }
        vr[qt] = svr;

        string[] vrs = new string[qt + 1];
        for (int i = 0; i < vrs.Length; i++)
        {
            vrs[i] = vr[i];
        }
        vr = vrs;

        return vr;
    }

    /// <summary>
    /// Creates CurrentVersion if it is missing, then overwrites it with just the version text,
    /// which LoadCurrentVersionFromFile reads back on the next start.
    /// </summary>
    private void SaveCurrentVersionFromFile(string versionName)
    {
        if (!File.Exists(Path.Combine(_PATH, "CurrentVersion")))
        {
            File.Create(Path.Combine(_PATH, "CurrentVersion")).Close();
        }

        File.WriteAllText(Path.Combine(_PATH, "CurrentVersion"), versionName);
    }

    // ищет сответсвие и выводит версии для обновления
    private void CheckVersion(string versions_string)
    {
        // Finds the position of the current version in the list; if the version appears more than
        // once, the later match wins.
        string[] vrs = TranscriptVersions(versions_string);

        int qver = 0;
        for (int i = 0; i < vrs.Length; i++)
        {
            if (vrs[i] == current_version_string)
            {
                qver = i;
            }
            else
            {
                if (vrs.Length == 1)
                {
                    qver = -1;
                }
            }
        }

        // versions becomes the entries after the match. With ["1.0", "1.1", "1.2"] and current
        // "1.1", qver is 1 and versions is ["1.2"]; with current "1.2", versions is empty. The
        // current value "start_version", and a one-entry list that does not match, both take the
        // whole list.
        if (qver != -1)
        {
            if (current_version_string != "start_version")
            {
                if (vrs.Length != 0) versions = new string[(vrs.Length - qver) - 1];
                int ver = 0;
                for (int i = qver + 1; i < vrs.Length; i++)
                {
                    versions[ver] = vrs[i];
                    ver++;
                }
            }
            else
            {
                versions = vrs;
            }
        }
        else
        {
            versions = vrs;
        }

        // The last entry is the target version. An empty result means the game is up to date, so
        // last_version_string is set equal to the current version and StartUpdate will return at
        // once.
        if (versions.Length != 0)
        {
            last_version_string = versions[versions.Length - 1];
            UpgradeRequired.Invoke();

        }
        else
        {
            last_version_string = current_version_string;
            UpgradeNotRequired.Invoke();
        }

        if (_PP != null)
            _PP.GetVersion(current_version_string, last_version_string);

        // The automatic start happens only once, because the flag is cleared after the first
        // StartUpdate.
        if (autostart_update == true)
        {
            // автозапуск обновления игры
            StartUpdate();
            autostart_update = false;
        }
        if (_PP != null)
            _PP.StatusUpdate(15, string.Empty);

        // ServerAvailable is raised last, after any automatic update has already been started.
        ServerAvailable.Invoke();
    }

    // тестирование вывода версии в офлайне
    private void OfflineVersion()
    {
        try
        {
            // Offline, the same '&'-separated list is read from a file named version in _PATH; any
            // read or check failure raises ServerNotAvailable.
            string versions_string = File.ReadAllText(Path.Combine(_PATH, "version"));
            CheckVersion(versions_string);
        }
        catch (System.Exception ex)
        {
            if (_PP != null)
                _PP.errorText(5, ex);
            ServerNotAvailable.Invoke();
        }
    }

    // загружает файл версии
    private void DownloadVersion()
    {
        // ошибка обнаружения файла версии
        if (current_version_string == string.Empty && _PP != null)
            _PP.errorText(0, string.Empty);

        if (is_offline == false)
        {
            try
            {
                WebClient client = new WebClient();
                // version_url is joined by plain concatenation, so it must end with a slash. An
                // exception from the download, or from CheckVersion and the handlers it invokes,
                // is reported as error 5 and raises ServerNotAvailable.
                string versions_string = client.DownloadString(version_url + "version");
                CheckVersion(versions_string);
            }
            catch (System.Exception ex)
            {
                if (_PP != null)
                    _PP.errorText(5, ex);
                ServerNotAvailable.Invoke();
            }
        }
        else
        {
            OfflineVersion();
        }

        // Cleared here as well as in Update, so the check is not started again on the next frame.
        is_start_update = false;
    }

    // обновление игры в офлайне
    private void UpdateOffline()
    {
        string filename = start_patch_filename + string.Format("{0}_{1}" + format_patch_name, current_version_string.Replace('.', '_'), last_version_string.Replace('.', '_'));
        try
        {
            // StartPatch runs synchronously on the main thread here, so its callback can call
            // ProgressPatch directly; in the editor the patch is not applied.
            if (!Application.isEditor)
            {
                StartPatch(_PATH, Path.Combine(_PATH, filename), (int key, string text, int percent) => {
                    if (_PP != null) 
                        _PP.StatusUpdate(key, text);
                    if (_PP != null) 
                        _PP.ProgressBar(percent);
                });
            }
            if (_PP != null)
                _PP.StatusUpdate(6, string.Empty);
            if (_PP != null)
                _PP.ProgressBar(100);

            // Only a separate program stores the new version in CurrentVersion and raises
            // UpdateDone on this path.
            if (is_separate_program)
            {
                SaveCurrentVersionFromFile(last_version_string);
                UpdateDone.Invoke();
            }
            if (_PP != null)
                _PP.GetVersion(last_version_string, last_version_string);
            // удаление патча применения версии
            File.Delete(Path.Combine(_PATH, filename));
        }
        catch (System.Exception ex)
        {
            if (_PP != null)
                _PP.errorText(2, ex);
            Error_.Invoke();
        }
    }

    // запуск обновления с загруженных данных
    public void PatchGame(string patch_filename, byte[] bytes, string last_version)
    {
        // Writes the downloaded patch into _PATH and starts the coroutine that applies it; because
        // the path is joined with '/', patch_filename is expected to be a plain file name.
        File.WriteAllBytes(_PATH + "/" + patch_filename, bytes);
        while (!File.Exists(_PATH + "/" + patch_filename))
        {
        }
        StartCoroutine(PatchGame(patch_filename, last_version));
    }

    // запуск обновления
    public IEnumerator PatchGame(string patch_filename, string last_version)
    {
        // StartPatch runs on a new thread so that frames keep rendering. Its callback only stores
        // values into the shared fields, which this coroutine copies to ProgressPatch on each
        // frame. In the editor, no thread is started.
        try
        {
            if (!Application.isEditor)
            {                
                Thread Patching = new Thread(() => {
                    try
                    {
                        StartPatch(_PATH, Path.Combine(_PATH, patch_filename), (int key, string text, int percent) => {
                            patch_key = key;
                            patch_text = text;
                            patch_progress = percent;

                        });
                    }
                    catch (System.Exception ex)
                    {
                        patch_exception = ex;
                    }
                });
                Patching.Start();
            }
		}
		catch (System.Exception ex)
		{
            _PP.errorText(2, ex);
            Error_.Invoke();
		}

        // The loop ends when StartPatch's final callback reports 100 or when the thread stores an
        // exception.
        while (patch_progress < 100 && patch_exception == null)
        {
            if (_PP != null)
                _PP.StatusUpdate(patch_key, patch_text);
            if (_PP != null)
                _PP.ProgressBar(patch_progress);
            yield return null;
        }
        // On failure, current_version_string is left unchanged, which is how DownloadFiles and
        // PatchVersionsInOrder detect the failure and stop. Resetting start_patching releases the
        // caller that is waiting on it.
        if (patch_exception != null)
        {
            if (_PP != null)
                _PP.errorText(2, patch_exception);
            Error_.Invoke();
            patch_exception = null;
            patch_progress = 0;
            start_patching = true;
            yield break;
        }
        if (_PP != null)
            _PP.StatusUpdate(6, string.Empty);
        if (_PP != null)
            _PP.ProgressBar(100);

        // Advancing the version changes the from part of the next patch name, so each step starts
        // where the last one ended: 1.0 to 1.1, then 1.1 to 1.2.
        current_version_string = last_version;
        if (_PP != null)
            _PP.GetVersion(current_version_string, last_version);
        // удаление патча применения версии
        File.Delete(Path.Combine(_PATH, patch_filename));
        // UpdateDone fires only once the final version from the list has been reached, not after
        // each intermediate step.
        if (current_version_string == last_version_string)
        {
            if (is_separate_program)
            {
                SaveCurrentVersionFromFile(current_version_string);
            }
            UpdateDone.Invoke();
        }

        // Resetting start_patching releases DownloadFiles, which waits on it after calling
        // PatchGame. patch_progress goes back to 0 so that the next run's wait loop does not exit
        // at once.
        start_patching = true;
        patch_progress = 0;
    }

    /// <summary>
    /// Downloads patches or torrent files and hands them on one at a time. With direct_update, a
    /// single patch from the current version to the last version is fetched. Otherwise, each entry
    /// of versions is fetched in order, and each name is built from the current version, which
    /// PatchGame advances after every success.
    /// </summary>
    private IEnumerator DownloadFiles()
    {
        // загрузка конкретной версии указанной в файле current_version
        if (direct_update == true)
        {

            string patch_filename = start_patch_filename + string.Format("{0}_{1}" + format_downloadFiles, current_version_string.Replace('.', '_'), last_version_string.Replace('.', '_'));
            string patch_uri = patches_url + patch_filename;

            // A HEAD request gets the size shown in the status text, in megabytes (bytes / 1024 /
            // 1024); GetResponse throws on an HTTP error status, which ends the coroutine.
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(patch_uri);
            req.Method = "HEAD";
            HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
            float file_size = resp.ContentLength / 1024f / 1024f;

            // WWW is polled once per frame; its progress runs from 0 to 1, so the bar receives
            // progress * 100.
            WWW downloadFile = new WWW(patch_uri);
            while (!downloadFile.isDone)
            {
                if (_PP != null)
                    _PP.ProgressBar(downloadFile.progress * 100);
                if (_PP != null)
                    _PP.StatusUpdate(7, " [" + file_size.ToString("N") + "/" + file_size * downloadFile.progress + " Mb] " + patch_filename);
                DownloadProcess.Invoke();
                yield return null;
            }
            if (downloadFile.isDone)
            {
                // A zero-byte result is reported as error 6, together with the URL.
                if (downloadFile.size != 0)
                {
                    if (_PP != null)
                        _PP.StatusUpdate(2, string.Empty);
                    yield return new WaitForSeconds(1);
                    if (start_patching == true)
                    {
                        if (!use_BitTorrent)
                        {
                            // start_patching stays false while a patch is being applied. Waiting
                            // on it keeps steps from overlapping, and the PatchGame coroutine sets
                            // it back on both success and failure.
                            start_patching = false;
                            PatchGame(patch_filename, downloadFile.bytes, last_version_string);
                            while (start_patching == false)
                            {
                                yield return null;
                            }
                        }
                        else
                        {
                            // With BitTorrent, the downloaded file is a .torrent. It is stored
                            // under Torrents in _PATH for MGTorrent, which then fetches the patch
                            // itself; nothing is applied here.
                            if (!Directory.Exists(Path.Combine(_PATH, "Torrents")))
                            {
                                Directory.CreateDirectory(Path.Combine(_PATH, "Torrents"));
                            }
                            File.WriteAllBytes(Path.Combine(Path.Combine(_PATH, "Torrents"), patch_filename), downloadFile.bytes);
                            StartCoroutine(DownloadFileTorrent());
                        }
                    }
                }
                else
                    if (_PP != null)
                    _PP.errorText(6, patch_uri);
            }
        }
        // загрузка патчей для обновления с учетом версий указанных in a version file
        else
        {
            for (int i = 0; i < versions.Length; i++)
            {
                // The from part is read again on each iteration, so after a successful PatchGame
                // it names the next step from the new version.
                string patch_filename = start_patch_filename + string.Format("{0}_{1}" + format_downloadFiles, current_version_string.Replace('.', '_'), versions[i].Replace('.', '_'));
                string patch_uri = ((Path.Combine(patches_url, patch_filename)));

                UnityEngine.Debug.Log(patch_uri);

                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(patch_uri);
                req.Method = "HEAD";
                HttpWebResponse resp = (HttpWebResponse)req.GetResponse();
                float file_size = resp.ContentLength / 1024f / 1024f;

                WWW downloadFile = new WWW(patch_uri);
                while (!downloadFile.isDone)
                {
                    if (_PP != null)
                        _PP.ProgressBar(downloadFile.progress * 100);
                    if (_PP != null)
                        _PP.StatusUpdate(7, " [" + file_size.ToString("N") + "/" + (file_size * downloadFile.progress).ToString("N") + " Mb] " + patch_filename);
                    DownloadProcess.Invoke();
                    yield return null;
                }

                if (downloadFile.isDone)
                {
                    if (downloadFile.size != 0)
                    {
                        if (_PP != null)
                            _PP.StatusUpdate(2, string.Empty);
                        yield return new WaitForSeconds(1);

                        if (start_patching == true)
                        {
                            if (!use_BitTorrent)
                            {
                                start_patching = false;
                                PatchGame(patch_filename, downloadFile.bytes, versions[i]);
                                while (start_patching == false)
                                {
                                    yield return null;
                                }
                                // PatchGame leaves the version unchanged on failure, so a mismatch
                                // here stops the chain.
                                if (current_version_string != versions[i])
                                    break;
                            }
                            else
                            {
                                // No patching happens in between, so in torrent mode
                                // current_version_string never advances. Only the last iteration's
                                // file, named from the current version to the final one, is stored
                                // and passed to the torrent download.
                                if (i == versions.Length - 1)
                                {
                                    if (!Directory.Exists(Path.Combine(_PATH, "Torrents")))
                                    {
                                        Directory.CreateDirectory(Path.Combine(_PATH, "Torrents"));
                                    }
                                    File.WriteAllBytes(Path.Combine(Path.Combine(_PATH, "Torrents"), patch_filename), downloadFile.bytes);
                                    StartCoroutine(DownloadFileTorrent());
                                }
                            }

                        }
                    }
                    else
                    {
                        // An empty download stops the loop, so no later step runs on top of a step
                        // that is missing.
                        _PP.errorText(6, patch_uri);
                        break;
                    }


                }
            }
        }
    }


    // загрузка .torrent файла
    IEnumerator DownloadFileTorrent()
    {
        // Starts MGTorrent's download coroutine on the game folder; an exception thrown while
        // starting it is only logged.
        try
        {
            StartCoroutine(mgt.StartDownload(_PATH));
        }
        catch (System.Exception ex)
        {
            UnityEngine.Debug.LogError(ex);
        }

        yield return null;
    }

    // выбор загрузки обычного файла если не используется Торрент
    public void DownloadFileTimeOut()
    {
        // Falls back from torrent to plain downloads: resets the extension to format_patch_name
        // and resets start_patching, then restarts DownloadFiles from the current version.
        use_BitTorrent = false;
        start_patching = true;
        format_downloadFiles = format_patch_name;
        StartCoroutine(DownloadFiles());
    }

    // обновление игры после загрузки .torrent файла
    public void StartPatchUseTorrent()
    {
        // загрузка конкретной версии указанной в файле current_version
        if (direct_update == true)
        {
            // Applies patch files already present in _PATH under their plain names: either one
            // patch to the last version, or the chain through PatchVersionsInOrder.
            string filename = start_patch_filename + string.Format("{0}_{1}" + format_patch_name, current_version_string.Replace('.', '_'), last_version_string.Replace('.', '_'));
            StartCoroutine(PatchGame(filename, last_version_string));
        }
        // загрузка патчей для обновления с учетом версий указанных in a version file
        else
        {
            StartCoroutine(PatchVersionsInOrder());
        }
    }

    // последовательное применение патчей по версиям
    private IEnumerator PatchVersionsInOrder()
    {
        // Each PatchGame coroutine is awaited before the next name is built, because the name uses
        // the version that the previous step set; a step that leaves the version unchanged ends
        // the chain.
        for (int i = 0; i < versions.Length; i++)
        {
            string filename = start_patch_filename + string.Format("{0}_{1}" + format_patch_name, current_version_string.Replace('.', '_'), versions[i].Replace('.', '_'));
            yield return StartCoroutine(PatchGame(filename, versions[i]));
            if (current_version_string != versions[i])
                yield break;
        }
    }

    // запуск обновления
    public void StartUpdate()
    {
        // Equal versions mean there is nothing to do; CheckVersion leaves this state when no newer
        // version was found.
        if (current_version_string == last_version_string)
        {
            if (_PP != null)
                _PP.ProgressBar(100);
            UpgradeNotRequired.Invoke();
            return;
        }

        if (!is_offline)
        {
            if (!use_BitTorrent)
            {
                format_downloadFiles = format_patch_name;
                StartCoroutine(DownloadFiles());
            }
            else
            {
                // ".torrent" makes DownloadFiles fetch torrent files instead of patches.
                format_downloadFiles = ".torrent";
                StartCoroutine(DownloadFiles());
            }
        }
        else
        {
            UpdateOffline();
        }
    }

    // обновляет экран патчера отчищая обновлякку
    public void ReloadScenePatcher()
    {
        // Loads build index 0, the first scene in the build settings.
        SceneManager.LoadScene(0);
    }

    // загружает игровую сцену
    public void LoadGameScene()
    {
        // game_scene is a build index copied from the settings asset in Awake.
        SceneManager.LoadScene(game_scene);
    }

    // форматирует вывод размера файла
    public string HumanReadableSizeFormat(long bytes)
    {
        // i is the power of 1024 that fits. For 1536 bytes, floor(log1024 1536) = 1, so 1536 /
        // 1024 = 1.5 and the text is "1.50 KB"; zero or negative counts keep i at 0.
        string[] Suffix = { "B", "KB", "MB", "GB", "TB", "PB" };
        int i = 0;

        if (bytes > 0)
            i = Convert.ToInt32(Math.Floor(Math.Log(bytes, 1024)));

        double readable = Math.Round(bytes / Math.Pow(1024, i), 2);
        return string.Format("{0:#.00}", readable) + " " + Suffix[i];
    }

    // обновление игры с патча
    public void StartPatch(string target_directory, string patch_file, Action<int, string, int> callback)
    {        
        // Applies one patch zip to target_directory. conf.txt lists the entries in order. Each
        // entry is checked to stay inside the target folder, then removed, extracted whole, or
        // rebuilt from its old contents plus a delta, and finally compared with the expected MD5.
        // The callback receives a status key, a file name and a percent, ending with key 6 and
        // 100, which PatchGame treats as completion.
        using (FileStream tmpfs = new FileStream(patch_file, FileMode.Open, FileAccess.Read))
        {
            callback(8, patch_file, 0);
            ZipConstants.DefaultCodePage = 0;
            using (ZipFile ZFIN = new ZipFile(tmpfs))
            {
                callback(9, string.Empty, 55);
                // The whole manifest is parsed before any file is touched.
                List<FileEntry> entries = ParsePatchInfo(ExtractData(ZFIN, "conf.txt"));

                for (int i = 0; i < entries.Count; i++)
                {
                    // The percent is the share of entries already handled: with 4 entries it
                    // reports 0, 25, 50 and 75, and the final callback supplies 100.
                    int percent = (int)((100.0f / entries.Count) * i);
                    FileEntry ent = entries[i];
                    string tmp = Path.Combine(target_directory, ent.filename);
                    // Entries whose path resolves outside the target folder, for example through
                    // "..", are skipped without touching the disk.
                    if (!IsInsideDirectory(target_directory, tmp))
                    {
                        continue;
                    }
                    if (ent.type == FileEntry.EntryType.Removed)
                    {
                        callback(10, ent.filename, percent);

                        if (File.Exists(tmp))
                        {
                            File.Delete(tmp);
                        }
                    }
                    if (ent.type == FileEntry.EntryType.Added)
                    {
                        callback(11, ent.filename, percent);
                        ExtractFile(ZFIN, ent.filename, tmp);
                    }

                    if (ent.type == FileEntry.EntryType.Modified)
                    {
                        callback(12, ent.filename, percent);
                        // A modified file must still match its pre-patch hash, because the delta
                        // is only valid against that exact content. A mismatch throws and aborts
                        // the rest of the patch; entries already processed stay as they are.
                        string volitalHash = GetMD5HashFromFile(tmp);
                        if (ent.md5_old != volitalHash)
                        {
                            _PP.errorText(3, tmp);
                            throw new IOException("Unexpected file contents: " + tmp);
                        }

                        // The delta reads the old file while writing the result, so the output
                        // goes to a temporary file first and is copied over the original only
                        // after both streams are closed.
                        string tempFile = Path.GetTempFileName();
                        callback(13, ent.filename, percent);
                        using (FileStream filedescr = File.Open(tmp, FileMode.Open))
                        {
                            using (var targetStreams = File.Open(tempFile, FileMode.Create))
                            {
                                DeltaStreamer streamer = new DeltaStreamer();
                                streamer.Receive(ExtractStream(ZFIN, ent.filename), filedescr, targetStreams);
                                targetStreams.Close();
                            }
                        }
                        callback(14, ent.filename, percent);
                        File.Copy(tempFile, tmp, true);
                        File.Delete(tempFile);
                    }

                    // А так же проверим получившийся файл на контрольную сумму
                    if (ent.type == FileEntry.EntryType.Added || ent.type == FileEntry.EntryType.Modified)
                    {
                        // The result is checked against md5_new; a mismatch is reported as error
                        // 4, and processing continues with the next entry.
                        callback(12, ent.filename, percent);
                        string volitalHash = GetMD5HashFromFile(tmp);
                        if (ent.md5_new != volitalHash)
                        {
                            _PP.errorText(4, tmp);
                        }
                    }
                }
            }
        }
        callback(6, string.Empty, 100);
    }

    // проверяет, что путь находится внутри указанной папки
    private static bool IsInsideDirectory(string directory, string path)
    {
        // Both paths are made absolute, and the root gets a trailing separator, so "C:\Game"
        // accepts "C:\Game\a.dll" but not "C:\GameData\a.dll"; the comparison ignores case.
        string root = Path.GetFullPath(string.IsNullOrEmpty(directory) ? "." : directory);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
        {
            root += Path.DirectorySeparatorChar;
        }
        string full = Path.GetFullPath(path);
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
    }

    // вычисляет MD5 сумму обновляясего файла
    private string GetMD5HashFromFile(string fileName)
    {
        // Returns the MD5 as 32 lowercase hex characters. Manifest hashes are compared with this
        // string exactly, so they must use the same form; the file must exist, or FileStream
        // throws.
        FileStream file = new FileStream(fileName, FileMode.Open);
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] retVal = md5.ComputeHash(file);
        file.Close();

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < retVal.Length; i++)
        {
            sb.Append(retVal[i].ToString("x2"));
        }

        return sb.ToString();
    }

    // производит загрузку файлов из патчей по входным данным
    private Stream ExtractStream(ZipFile zf, string entry_name)
    {
        // Returns a stream over the named zip entry, from which DeltaStreamer reads the delta.
        var entry = zf.GetEntry(entry_name);

        return zf.GetInputStream(entry);
    }

    // производит загрузку информации из патчей по входным данным
    private string ExtractData(ZipFile zf, string entry_name)
    {
        // Reads the whole entry as UTF-8 text into a buffer sized from the entry's uncompressed
        // size.
        var entry = zf.GetEntry(entry_name);

        Stream stream = zf.GetInputStream(entry);
        byte[] data = new byte[entry.Size];
        stream.Read(data, 0, data.Length);
        return Encoding.UTF8.GetString(data);
    }

    // производит извлечение из патчей в указаный файл с входными данными
    private void ExtractFile(ZipFile zf, string entry_name, string filename)
    {
        var entry = zf.GetEntry(entry_name);
        Stream stream = zf.GetInputStream(entry);

        // Parent folders are created first so that added files can land in new subfolders;
        // File.Create overwrites an existing file.
        if (!Directory.Exists(Path.GetDirectoryName(filename)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filename));
        }

        byte[] buffer = new byte[4096];
        using (FileStream streamWriter = File.Create(filename))
        {
            StreamUtils.Copy(stream, streamWriter, buffer);
        }
    }

    // обработчик файлов по типам и путям
    public struct FileEntry
    {
        /// <summary>
        /// One manifest line: Removed uses only filename, Added also uses md5_new, and Modified
        /// uses both hashes.
        /// </summary>
        public enum EntryType { Added, Modified, Removed }
        public EntryType type;

        public string filename;
        public string md5_new;
        public string md5_old;
    }

    /// <summary>
    /// Parses conf.txt. The text is split on '\n', and empty lines and lines starting with // are
    /// dropped. The first remaining line must be an integer format version. Every later line is
    /// tab-separated: a letter, a path, then hashes. An "A" line has the new hash, an "M" line has
    /// the new hash before the old one, and an "R" line needs only the path.
    /// </summary>
    private List<FileEntry> ParsePatchInfo(string patch_info_data)
    {
        List<FileEntry> entry_list = new List<FileEntry>();
        int patch_file_format_version = 0;
        foreach (string s in patch_info_data.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (s.StartsWith("//", StringComparison.Ordinal)) continue;
            if (patch_file_format_version == 0)
            {
                // int.Parse throws on a non-numeric first line, which aborts StartPatch before any
                // file changes.
                patch_file_format_version = int.Parse(s);
                continue;
            }

            FileEntry entry = new FileEntry();
            string[] sss = s.Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);

            entry.filename = sss[1];

            // The type letter is compared case-insensitively.
            if (sss[0].ToUpper() == "R")
            {
                entry.type = FileEntry.EntryType.Removed;
            }

            if (sss[0].ToUpper() == "A")
            {
                entry.type = FileEntry.EntryType.Added;
                entry.md5_new = sss[2];
            }

            if (sss[0].ToUpper() == "M")
            {
                entry.type = FileEntry.EntryType.Modified;
                entry.md5_new = sss[2];
                entry.md5_old = sss[3];
            }

            entry_list.Add(entry);
        }
        return entry_list;
    }
}
