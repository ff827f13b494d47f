/*
 * Holds static utilities: list shuffling, file copy and read through WWW, classing the screen
 * aspect ratio, a short HTTP connectivity probe, zip extraction, string scrubbing and a component
 * search up the parent chain. CheckConnectivity builds on GetHtmlFromUri, stores its result in
 * gBLastConnectionState and raises OnInternetCheck. readFromPersistant is the only instance method
 * and is reached through the lazily created Instance.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using System.Text.RegularExpressions;
using System.Net;
using System.Collections.Generic;

public class Helper
{		
	private static Helper mInstance;
	
	public delegate void CheckInternetStateDelegate(bool state);

	public static event CheckInternetStateDelegate OnInternetCheck;


	/// <summary>
	/// Result of the latest CheckConnectivity call. It is false until the first check runs.
	/// </summary>
	public static bool gBLastConnectionState = false;

	public static Helper Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new Helper();
			}
			return mInstance;
		}		
	}
	
	/// <summary>
	/// Empties the list passed in. Each step moves a random element to the end of the new list.
	/// Example: [a,b,c] with index 1 moves b first and leaves [a,c].
	/// </summary>
	public static List<T> Randomize<T>(List<T> list)   
	{
		List<T> randomizedList = new List<T>();
		System.Random rnd = new System.Random();
		while (list.Count > 0) 
		{
			int index = rnd.Next(0, list.Count); //pick a random item from the master list
			randomizedList.Add(list[index]); //place it at the end of the randomized list
			list.RemoveAt(index);
		}

		return randomizedList;
	}
	/// <summary>
	/// Same draw as the unseeded overload, but a given seed and input order always give the same
	/// output order.
	/// </summary>
	public static List<T> Randomize<T>(List<T> list, int seed)   
	{
		List<T> randomizedList = new List<T>();
		System.Random rnd = new System.Random(seed);
		while (list.Count > 0) 
		{
			int index = rnd.Next(0, list.Count); //pick a random item from the master list
			randomizedList.Add(list[index]); //place it at the end of the randomized list
			list.RemoveAt(index);
		}
		
		return randomizedList;
	}

    /// <summary>
    /// Coroutine. fileName must form an absolute URI for the Uri constructor. The downloaded bytes
    /// are written to pathTo only when no file exists there yet.
    /// </summary>
    public static IEnumerator copyToPersisent( string pathTo, string fileName)
    {
        WWW loadFile = new WWW(new Uri (fileName).ToString());
        yield return loadFile;
        FileInfo fileInfo = new FileInfo(pathTo);
        if (!fileInfo.Exists)
        {
            File.WriteAllBytes(pathTo, loadFile.bytes);
        }
    }

    /// <summary>
    /// Existence is checked on fileName as a local path. The loop then spins until the load is
    /// done, which blocks the calling thread.
    /// </summary>
    public void  readFromPersistant(string fileName, out string content)
    {

        WWW loadFile = new WWW(new Uri (fileName).ToString());
        FileInfo fileInfo = new FileInfo(fileName);
        if (fileInfo.Exists)
        {
            // The load runs apart from this call, so its text is read only once it is done.
            while (!loadFile.isDone)
            {
            }
            content = loadFile.text;
        }
        else
        {
            content = string.Empty;
        }
    }

    public static EAspectRatio FindTheAspectRatio()
    {
        float fRatio = (float)Screen.width / Screen.height;

        // The checks run in order and the first match wins. Example: 1136x640 gives 1.775, within
        // 0.05 of 1.777, so IPhone5. Windows overlap: 1.63 matches both 16/10 and 1.66 and returns
        // Android from the earlier check, and 1.74 matches both 1.777 and 1.7 and returns IPhone5.
        if (IsApproximately(fRatio, 1.777f, 0.05f))
        {
            return EAspectRatio.IPhone5;
        }

        if (IsApproximately(fRatio, 16f / 10f, 0.05f))
        {
            return EAspectRatio.Android;
        }

        if (IsApproximately(fRatio, 3f / 2f, 0.05f))
        {
            return EAspectRatio.IPhone4;
        }

        if (IsApproximately(fRatio, 1.333f, 0.05f))
        {
            return EAspectRatio.IPad;
        }

        //some awkward
        if (IsApproximately(fRatio, 1.66f, 0.05f))
        {
            return EAspectRatio.IPhone5;
        }

        if (IsApproximately(fRatio, 17f / 10f, 0.05f))
        {
            return EAspectRatio.Android;
        }

        return EAspectRatio.None;
    }



    public static bool IsApproximately(float a, float b, float tolerance = 0.05f)
    {
        // The comparison is strict, so a difference of exactly the tolerance does not count as a
        // match.
        return Mathf.Abs(a - b) < tolerance;
    }

    public static string GetHtmlFromUri(string resource)
    {
        string html = string.Empty;
        HttpWebRequest req = (HttpWebRequest)WebRequest.Create(resource);
        // HttpWebRequest.Timeout is in milliseconds, so this is three seconds.
        req.Timeout = 3000;

        try
        {
            using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
            {
                // Accepts codes 200 to 298.
                bool isSuccess = (int)resp.StatusCode < 299 && (int)resp.StatusCode >= 200;

                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                    {
                        // Reads at most one 80-character block. Slots that Read did not fill stay
                        // '\0' and are appended as well, so a successful result always has 80
                        // characters.
                        char[] cs = new char[80];
                        reader.Read(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            // A timeout, DNS failure or any other exception returns the same empty string as a
            // non-success status.
            return string.Empty;
        }

        return html;
    }

    public static byte[] GetBytesFromString(string input)
    {
        var b = Convert.FromBase64String(input);
        return b;
    }

    public static bool CheckConnectivity()
    {
        bool isConnected = false;
        string htmlData;
        htmlData = GetHtmlFromUri("http://google.com");
        if (string.IsNullOrEmpty(htmlData))
        {
            isConnected = false;
        }
        else if (!htmlData.Contains("schema.org/WebPage"))
        {
            isConnected = false;
        }
        else
        {
            isConnected = true;
        }
        
		gBLastConnectionState = isConnected;

        // The event is raised after every check, whether the probe succeeded or failed.
        if (OnInternetCheck != null) 
		{
			OnInternetCheck(gBLastConnectionState);
		}


        return gBLastConnectionState;
    }

    public static void UnZipArchive(string FromPath, string ToPath)
    {   
        ZipFile zf = null;
        try
        {
            FileStream fs = File.OpenRead(FromPath);
            zf = new ZipFile(fs);
            // The trailing separator keeps the prefix test from accepting sibling folders. For
            // example, "/data/out2/x" does not start with "/data/out/".
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(ToPath) ? "." : ToPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            foreach (ZipEntry zipEntry in zf)
            {
                if (!zipEntry.IsFile)
                {
                    continue;           // Ignore directories
                }
                String entryFileName = zipEntry.Name;

                byte[] buffer = new byte[4096];     // 4K is optimum
                Stream zipStream = zf.GetInputStream(zipEntry);

                // When ToPath is empty, Combine returns only the entry name, and GetFullPath
                // resolves it against the current directory, which matches the "." base.
                String fullZipToPath = Path.GetFullPath(System.IO.Path.Combine(ToPath, entryFileName));
                if (!fullZipToPath.StartsWith(basePath, StringComparison.Ordinal))
                {
                    continue;           // Ignore entries that resolve outside the destination folder
                }
                string directoryName = Path.GetDirectoryName(fullZipToPath);
                if (directoryName.Length > 0)
                    Directory.CreateDirectory(directoryName);

                // Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
                // of the file, but does not waste memory.
                // The "using" will close the stream even if an exception occurs.
                using (FileStream streamWriter = File.Create(fullZipToPath))
                {
                    StreamUtils.Copy(zipStream, streamWriter, buffer);
                }
            }
        }
        finally
        {
            if (zf != null)
            {
                // Closing the ZipFile then also closes fs, which was opened without its own using
                // block.
                zf.IsStreamOwner = true; // Makes close also shut the underlying stream
                zf.Close(); // Ensure we release resources
            }
        }
    }
    static Regex nonWordChars = new Regex(@"\W+");
    public static string NumericalScrub(string inString)
    {
        // \W+ matches runs of characters other than letters, digits and underscore. Example: "a-1
        // b!" becomes "a1b".
        return nonWordChars.Replace(inString, "");
    }


    /// <summary>
    /// Checks go itself first, then each ancestor up to the root. Returns null when go is null or
    /// no match is found.
    /// </summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        var comp = go.GetComponent<T>();
        
		if (comp != null)
            return comp;
        
		Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }
}
