/*
 * Downloads files in the background one at a time and records finished ones in a JSON status file.
 * Callers queue requests through DownloadManager into a normal or a high-priority queue. When no
 * worker exists, the head item goes to an XThread run on a new Thread, while a coroutine polls
 * that worker's IsDone and IsError flags each frame on the main thread. On success the head is
 * dequeued, its FileData entry is saved through FileDataCollectionManager, the caller's handler
 * runs and the next item starts, high-priority first; on failure the same head is retried after a
 * growing delay. FileData converts entries to and from WyrmTale.JSON for that status file.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.IO;

public class DownloadManager : MonoBehaviour {

    /// <summary>
    /// Normal-priority requests. While a worker runs, the item at the head is the one being
    /// downloaded, and it stays queued until DownloadComplete removes it.
    /// </summary>
    private Queue<XFileInfo> DownloadQueue;

    /// <summary>
    /// Drained before DownloadQueue whenever the next download is chosen.
    /// </summary>
    private Queue<XFileInfo> HighPriorityDownloadQueue;

    /// <summary>
    /// SortQueue builds a new sorted queue here and returns it; the caller stores it as the queue
    /// it replaces, so this field and that queue then refer to the same object.
    /// </summary>
    private Queue<XFileInfo> IntermidateQueue;

    private Thread DownloadingThread;

    /// <summary>
    /// Non-null while a download is running or waiting to be retried; AddToDownload only starts a
    /// worker when this is null.
    /// </summary>
    private XThread CustomXthreadObj;

    private FileDataCollectionManager DownloadedFileStatusManager;

    /// <summary>
    /// Base retry delay in seconds. With CheckTimeMultiplier, successive failures wait 5, 10, then
    /// 15 seconds, and a success resets the multiplier to 1.
    /// </summary>
    private float InternetCheckTime = 5;
    private float CheckTimeMultiplier = 1.0f;

    /// <summary>
    /// One flag shared by both queues. Any enqueue or priority change sets it, and the first
    /// SortQueue call that reorders a queue clears it.
    /// </summary>
    private bool ShouldSort = false;

    public void Awake()
    {
        // Keeps the manager, its queues and the polling coroutine alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    public void Start()
    {
        Debug.Log(Application.persistentDataPath);
        DownloadQueue = new Queue<XFileInfo>();
        HighPriorityDownloadQueue = new Queue<XFileInfo>();
        IntermidateQueue = new Queue<XFileInfo>();
        // The status list is loaded from persistent storage at start, so VerifyFile reports files
        // finished in earlier sessions.
        DownloadedFileStatusManager = new FileDataCollectionManager();
        if (DownloadedFileStatusManager.LoadFromFile())
        {
            Debug.Log("File is Loaded");
        }
    }

    /// <summary>
    /// Looks up the first status entry whose Name matches. Returns false when the list is empty, no
    /// entry matches, or the entry is not marked done.
    /// </summary>
    public bool VerifyFile(string Name)
    {
        if (DownloadedFileStatusManager.FileDataList != null && DownloadedFileStatusManager.FileDataList.Count > 0)
        {
            var FileFound = DownloadedFileStatusManager.FileDataList.Find((pdata) =>
            {
                return (pdata.Name == Name);
            });
            return FileFound == null ? false : FileFound.IsDone;
        }
        return false;
    }

    /// <summary>
    /// Only raises the Priority of already queued items with this tag in the chosen queue. Items
    /// never move between queues, and the new order takes effect at the next sort after a
    /// completion.
    /// </summary>
    public void ChangePriorityForTag(string tag, DownloadPriority priority = DownloadPriority.Normal)
    {
        if (priority == DownloadPriority.Normal)
        {
            foreach (var FileInfo in DownloadQueue)
            {
                if (FileInfo.Tag == tag)
                {
                    FileInfo.Priority = QueuePriority.VeryHigh;
                }
            }

            ShouldSort = true;
        }

        else if (priority == DownloadPriority.High)
        {
            foreach (var FileInfo in HighPriorityDownloadQueue)
            {
                if (FileInfo.Tag == tag)
                {
                    FileInfo.Priority = QueuePriority.VeryHigh;
                }
            }

            ShouldSort = true;
        }
    }       

    public void FlushFiles(string tag)
    {
        // FindAll returns a separate list, so RemoveFile can shrink FileDataList inside the loop.
        var taggedFiles = DownloadedFileStatusManager.FileDataList.FindAll(pdata => pdata.Tag == tag);

        foreach(var file in taggedFiles)
        {
             // Files already gone from disk lose their status entry too, so VerifyFile does not
             // report them as done.
             if(File.Exists(Path.Combine(file.FilePath, file.Name)))
            {
                File.Delete(Path.Combine(file.FilePath, file.Name));
            }           
            DownloadedFileStatusManager.RemoveFile(file);
        }
    }

    /// <summary>
    /// The handler is added to the item's event and later receives the file path and file name once
    /// the download is recorded.
    /// </summary>
    public void DownloadFile(string URL, string FilePath, string FileName, string FileTag, QueuePriority Priority, System.Action<string, string> handler = null, DownloadPriority Downloadpriority = DownloadPriority.Normal)
    {
        var DataBlock = new XFileInfo();
        DataBlock.URL = URL;
        DataBlock.FilePath = FilePath;
        DataBlock.FileName = FileName;
        DataBlock.Priority = Priority;
        DataBlock.Tag = FileTag;
        DataBlock.fileDownloaded += handler;

        AddToDownload(DataBlock, Downloadpriority);
    }

    public void DownloadFile(string URL, string FilePath, string FileName, QueuePriority Priority, System.Action<string, string> handler = null, DownloadPriority Downloadpriority = DownloadPriority.Normal)
    {
        var DataBlock = new XFileInfo();
        DataBlock.URL = URL;
        DataBlock.FilePath = FilePath;
        DataBlock.FileName = FileName;
        DataBlock.Priority = Priority;
        DataBlock.Tag = string.Empty;
        DataBlock.fileDownloaded += handler;

        AddToDownload(DataBlock, Downloadpriority);
    }

    /// <summary>
    /// Peek after Enqueue returns the new item only when the queue was empty. If a worker is
    /// running or waiting to retry, the item simply waits its turn.
    /// </summary>
    private void AddToDownload(XFileInfo data, DownloadPriority priority = DownloadPriority.Normal)
    {
        if (priority == DownloadPriority.Normal)
        {
            DownloadQueue.Enqueue(data);
            ShouldSort = true;
            if (CustomXthreadObj == null)
            {
                var Fileinfo = DownloadQueue.Peek();
                StartThread(Fileinfo, priority);
            }
        }
        else
        {
            HighPriorityDownloadQueue.Enqueue(data);
            ShouldSort = true;
            if (CustomXthreadObj == null)
            {
                var Fileinfo = HighPriorityDownloadQueue.Peek();
                StartThread(Fileinfo, priority);
            }
        }
    }

    /// <summary>
    /// Runs on the main thread and polls once per frame, so the completion and error callbacks
    /// touch the queues and the status file from the main thread.
    /// </summary>
    IEnumerator CheckIfThreadIsLive(XThread thread, System.Action<DownloadPriority> completionHandler, System.Action downloadError)
    {
        while (thread.IsDone == false && thread.IsError == false)
        {            
            yield return null;
        }

        if (thread.IsError == false)
        {            
            // The priority stored on the worker tells DownloadComplete which queue's head just
            // finished.
            completionHandler(thread.DownloadPriority);
        }

        else
        {
            downloadError();
        }
    }

    /// <summary>
    /// The worker gets the queue head by reference but does not dequeue it. The head is only
    /// removed after a successful download, so a failed download is retried from the same item.
    /// </summary>
    private void StartThread(XFileInfo Fileinfo, DownloadPriority priority = DownloadPriority.Normal)
    {
        CustomXthreadObj = new XThread();
        CustomXthreadObj.DownloadPriority = priority;
        DownloadingThread = new Thread(() =>{ CustomXthreadObj.Download(Fileinfo); });
        // The coroutine's first check runs right away and sees both flags false because the thread
        // has not started yet, so it yields and DownloadComplete is never called from inside
        // StartThread.
        StartCoroutine(CheckIfThreadIsLive(CustomXthreadObj, this.DownloadComplete, this.OnErrorEncounter));
        DownloadingThread.Start();
    }

    private void TerminateThread()
    {
        // The worker sets its flag before its finally block closes streams and deletes partial
        // files, so Join waits for that cleanup before another worker starts.
        DownloadingThread.Join();
    }

    /// <summary>
    /// Called by Invoke after the retry delay. It picks the high-priority head first, which may
    /// differ from the item that failed if a high-priority request arrived meanwhile.
    /// </summary>
    private void ResumeThread()
    {
        if (HighPriorityDownloadQueue.Count > 0)
        {
            var Fileinfo = HighPriorityDownloadQueue.Peek();
            StartThread(Fileinfo, DownloadPriority.High);
        }

        else if (DownloadQueue.Count > 0)
        {
            var Fileinfo = DownloadQueue.Peek();
            StartThread(Fileinfo);
        }
    }

    /// <summary>
    /// OrderBy is a stable sort on the enum's underlying values, so items of equal priority keep
    /// their arrival order.
    /// </summary>
    private Queue<XFileInfo> SortQueue(Queue<XFileInfo> queue)
    {
        if (queue.Count > 0 && ShouldSort)
        {
            IntermidateQueue = new Queue<XFileInfo>(queue.OrderBy(pdata => pdata.Priority));
            ShouldSort = false;
            return IntermidateQueue;
        }

        return queue;
    }

    /// <summary>
    /// Removes the finished head first, so a sort cannot move the item being downloaded. Sorting
    /// only happens with two or more items left, since fewer cannot be out of order.
    /// </summary>
    private void DownloadComplete(DownloadPriority priority)
    {
        XFileInfo CompletedFile;
        if (priority == DownloadPriority.High)
        {
            CompletedFile = HighPriorityDownloadQueue.Dequeue();
            if (ShouldSort && HighPriorityDownloadQueue.Count > 1)
            {
                HighPriorityDownloadQueue = SortQueue(HighPriorityDownloadQueue);
            }
        }

        else
        {
            CompletedFile = DownloadQueue.Dequeue();
            if (ShouldSort && DownloadQueue.Count > 1)
            {
                DownloadQueue = SortQueue(DownloadQueue);
            }
        }


        // Entries are keyed by file name only, so a second download with the same name replaces
        // the earlier entry.
        var DataBlock = new FileData();
        DataBlock.Name = CompletedFile.FileName;
        DataBlock.FilePath = CompletedFile.FilePath;
        DataBlock.Tag = CompletedFile.Tag;
        DataBlock.IsDone = true;
        DownloadedFileStatusManager.UpdateToFile(DataBlock);
        // Runs the caller's handler after the status is saved, so VerifyFile already reports the
        // file as done inside it.
        CompletedFile.DownloadCompleted();
        TerminateThread();        

        // Same choice as ResumeThread: high-priority items go first. When both queues are empty,
        // the worker reference is cleared so the next request starts at once.
        if (HighPriorityDownloadQueue.Count > 0)
        {
            var Fileinfo = HighPriorityDownloadQueue.Peek();
            StartThread(Fileinfo, DownloadPriority.High);
        }

        else if (DownloadQueue.Count > 0)
        {
            var Fileinfo = DownloadQueue.Peek();
            StartThread(Fileinfo);
        }

        else
        {
            CustomXthreadObj = null;
        }

        CheckTimeMultiplier = 1.0f;
    }

    private void OnErrorEncounter()
    {
        Debug.Log("Error");
        TerminateThread();
        // The post-increment uses the current multiplier and then raises it: the first failure
        // waits 5 seconds and the second waits 10. Invoke calls ResumeThread by method name.
        Invoke("ResumeThread", InternetCheckTime * CheckTimeMultiplier++);
    }

}

/// <summary>
/// A queued download request; its event holds the handlers passed to DownloadFile.
/// </summary>
public class XFileInfo
{
    public string URL;
    public string FileName;
    public string FilePath;
    public QueuePriority Priority;
    public string Tag;

    public event System.Action<string, string> fileDownloaded;

    public void DownloadCompleted()
    {
        if (fileDownloaded != null)
        {
            fileDownloaded(FilePath, FileName);
        }
    }
}

/// <summary>
/// Performs one download on a background thread and reports only through IsDone and IsError, which
/// the main thread polls.
/// </summary>
class XThread
{
    private DownloadPriority _Priority;
    private bool _IsDone;
    private bool _IsError;

    public bool IsDone
    {
        get { return _IsDone; }
    }

    public bool IsError
    {
        get { return _IsError; }
    }

    public DownloadPriority DownloadPriority
    {
        get { return _Priority; }
        set { _Priority = value; }
    }

    public void Download(XFileInfo fileInfo)
    {
        _IsDone = false;
        _IsError = false;
        // An existing file at the target path counts as downloaded without any request; a failed
        // attempt deletes the partial file it wrote, so the retry fetches the file again.
        if (File.Exists(Path.Combine(fileInfo.FilePath, fileInfo.FileName)))
        {
            _IsDone = true;
            return;
        }

        System.Net.HttpWebResponse response = null;
        System.IO.Stream resStream = null;
        System.IO.FileStream fileStream = null;
        try
        {
            System.Uri uri = new System.Uri(fileInfo.URL);
            System.Net.HttpWebRequest request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(uri);
            // Timeout covers getting the response, in milliseconds.
            request.Timeout = 3000;
            response = (System.Net.HttpWebResponse)request.GetResponse();
            // Only statuses 200 through 298 write the file; any other status marks an error and
            // leads to a retry.
            if ((int)response.StatusCode < 299 && (int)response.StatusCode >= 200)
            {
                resStream = response.GetResponseStream();
                fileStream = System.IO.File.Create(Path.Combine(fileInfo.FilePath, fileInfo.FileName));
                // Copies the body in 2048-byte chunks until Read returns 0 at the end of the
                // stream.
                var buffer = new byte[2048];
                Debug.Log("Downloading" + uri.ToString());
                int i = resStream.Read(buffer, 0, buffer.Length);
                while(i > 0) 
                {
                    fileStream.Write(buffer, 0, i);
                    i = resStream.Read(buffer, 0, buffer.Length);
                }

                fileStream.Dispose();
                resStream.Dispose();
                fileStream.Close();
                resStream.Close();

                _IsDone = true;
                response.Close();
            }

            else
            {
                _IsError = true;
                response.Close();
            }
        }

        catch(System.Net.WebException e)
        {
            _IsError = true;
            Debug.Log(e.Status);
        }

        // Any other failure (a bad URL, a missing folder, a read that times out) takes the same
        // retry path, so the queue does not wait on a worker that died.
        catch(System.Exception e)
        {
            _IsError = true;
            Debug.Log(e.Message);
        }

        finally
        {
            // Whatever was opened is closed on every path, so a failed attempt leaves no handle open.
            if (response != null)
            {
                // fileStream is non-null only once the target file was created, so a file this
                // attempt never opened is never deleted.
                if (fileStream != null)
                {
                    fileStream.Close();
                    resStream.Close();
                    if (_IsDone == false)
                    {
                        File.Delete(Path.Combine(fileInfo.FilePath, fileInfo.FileName));
                    }
                }
                response.Close();
            }
        }
    }
}

public class FileData
{
    public string Name;
    public string FilePath;
    public bool IsDone;
    public string Tag;

    public FileData()
    {
        Name = string.Empty;
        IsDone = false;
    }

    /// <summary>
    /// The status is stored under the key Status and the path under Path. The explicit conversion
    /// below reads the same four keys back, so a key must change in both places.
    /// </summary>
    public static implicit operator WyrmTale.JSON(FileData Rhs)
    {
        WyrmTale.JSON rjson = new WyrmTale.JSON();
        rjson["Name"] = Rhs.Name;
        rjson["Status"] = Rhs.IsDone;
        rjson["Path"] = Rhs.FilePath;
        rjson["Tag"] = Rhs.Tag;
        return rjson;
    }

    public static explicit operator FileData(WyrmTale.JSON Rhs)
    {
        return new FileData()
        {
            Name = Rhs.ToString("Name"),
            IsDone = Rhs.ToBoolean("Status"),
            FilePath = Rhs.ToString("Path"),
            Tag = Rhs.ToString("Tag")
        };
    }

    /// <summary>
    /// Converts each JSON element in order; an empty input gives an empty array.
    /// </summary>
    public static FileData[] Array(WyrmTale.JSON[] Rhs)
    {
        List<FileData> tempList = new List<FileData>();
        for (int i = 0; i < Rhs.Length; i++)
        {
            tempList.Add((FileData)Rhs[i]);
        }
        return tempList.ToArray();
    }
}

public class FileDataCollectionManager
{
    /// <summary>
    /// In-memory copy of the status file. Every change made through UpdateToFile, or any removal
    /// through RemoveFile, rewrites the whole file.
    /// </summary>
    public List<FileData> FileDataList;
    public string DataPath;

    public FileDataCollectionManager()
    {
        FileDataList = new List<FileData>();
        DataPath = System.IO.Path.Combine(Application.persistentDataPath, "FileDownloadStatus.JSON");        
    }

    /// <summary>
    /// Returns false only when the status file does not exist. An empty file leaves the current
    /// list unchanged and still returns true.
    /// </summary>
    public bool LoadFromFile()
    {
        if (File.Exists(DataPath) == false)
        {
            return false;
        }

        string jsonContent = File.ReadAllText(DataPath);

        if (jsonContent != string.Empty)
        {
            WyrmTale.JSON ldata = new WyrmTale.JSON();
            ldata.serialized = jsonContent;
            FileData[] fileArray = FileData.Array(ldata.ToArray<WyrmTale.JSON>("FileDataArray"));
            FileDataList.Clear();
            for (int i = 0; i < fileArray.Length; i++)
            {
                FileDataList.Add(fileArray[i]);
            }
        }

        return true;
    }

    /// <summary>
    /// Serializes the whole list under FileDataArray, using FileData's implicit JSON conversion for
    /// each element, and returns true whenever it completes.
    /// </summary>
    public bool SaveToFile()
    {       
        WyrmTale.JSON Rjson = new WyrmTale.JSON();
        Rjson["FileDataArray"] = new WyrmTale.JSON[FileDataList.Count];

        for (int i = 0; i < FileDataList.Count; i++)
        {
            (Rjson["FileDataArray"] as WyrmTale.JSON[])[i] = FileDataList[i];
        }
        

        if (Rjson.serialized != string.Empty)
        {
            if (File.Exists(DataPath) == false)
            {
                var stream = File.Create(DataPath);
                stream.Close();
                stream.Dispose();
            }

            File.WriteAllText(DataPath, Rjson.serialized);            
        }

        return true;
    }

    /// <summary>
    /// Replaces the entry with the same Name, or appends a new one, then saves. For example,
    /// updating "a.png" in a list holding a.png and b.png replaces index 0 and keeps the count at
    /// 2.
    /// </summary>
    public void UpdateToFile(FileData Data)
    {
        if (FileDataList.Count > 0)
        {
            int index = FileDataList.FindIndex((pdata) =>
            {
                return (pdata.Name == Data.Name);
            });

            if (index != -1)
            {
                FileDataList[index] = Data;
            }

            else
            {
                FileDataList.Add(Data);
            }
        }

        else
        {
            FileDataList.Add(Data);
        }

        SaveToFile();
    }

    /// <summary>
    /// Matches by Name like UpdateToFile, and saves only when an entry was actually removed.
    /// </summary>
    public void RemoveFile(FileData Data)
    {
        if (FileDataList.Count > 0)
        {
            int index = FileDataList.FindIndex((pdata) =>
            {
                return (pdata.Name == Data.Name);
            });

            if (index != -1)
            {
                FileDataList.RemoveAt(index);
                SaveToFile();
            }
        }        
    }
}
