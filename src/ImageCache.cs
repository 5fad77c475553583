/*
 * Maps http URLs to files under Unity's temporary cache folder and reads and writes those files,
 * so HTTPRequest can serve repeat image and asset-bundle downloads from disk. A file's path is the
 * cache folder followed by the URL's path segments, without host or query, so two hosts with the
 * same path share one file.
 */
using UnityEngine;
using System.IO;
using System;

public static class ImageCache
{
    public static readonly string CACHE_PATH = Application.temporaryCachePath;

    public static string URLToFileUrl(string url)
    {
        Uri uri = new Uri(url);
        return string.Format("file://{0}/{1}", CACHE_PATH, string.Join("", uri.Segments));
    }

    public static string URLToFilePath(string url)
    {
        if (url.StartsWith("http"))
        {
            Uri uri = new Uri(url);
            return CACHE_PATH + string.Join("", uri.Segments);
        }
        else
        {
            return url.Replace("file://", "");
        }
    }

    public static bool URLisCached(string URL)
    {
        string cachePath = URLToFilePath(URL);
        if (File.Exists(cachePath) == true)
        {
            return true;
        }
        return false;
    }

    public static Byte[] GetCachedData(string url)
    {
        string cachePath = URLToFilePath(url);
        if (File.Exists(cachePath) == true)
        {
            return File.ReadAllBytes(cachePath);
        }
        return null;
    }

    /// <summary>
    /// Writes to a uniquely named temp file first, then moves it into place only if no file exists
    /// yet, so the final path is created only by moving a complete file. Empty data writes nothing
    /// and skips action.
    /// </summary>
    public static void writeCache(string url, byte[] bytes, Action action)
    {
        if (bytes.Length <= 0)
        {
            return;
        }
        string cachePath = URLToFilePath(url);
        Uri uri = new Uri(cachePath);
        string dirPath = string.Empty;
        // Creates each missing parent folder in turn and stops before the last segment, which is
        // the file name.
        for (int i = 0; i < uri.Segments.Length - 1; ++i)
        {
            dirPath += uri.Segments[i];
            if (Directory.Exists(dirPath) == false)
            {
                Directory.CreateDirectory(dirPath);
                Debug.LogWarning("Create Directory:" + dirPath);
            }
        }
        // The temp name combines the time in milliseconds with two random numbers, keeping
        // concurrent writes apart.
        string tmp = Convert.ToString(Time.time * 1000.0f) + "_" + UnityEngine.Random.Range(0, 1000) + "_" + UnityEngine.Random.Range(0, 1000);
        string tmpPath = CACHE_PATH + "/" + tmp;
        File.WriteAllBytes(tmpPath, bytes);
        Debug.Log("moving path from " + tmpPath);
        Debug.Log("to path " + cachePath);
        if (!File.Exists(cachePath))
        {
            File.Move(tmpPath, cachePath);
        }
        else
        {
            File.Delete(tmpPath);
        }
        if (action != null)
        {
            action();
        }
    }
}
