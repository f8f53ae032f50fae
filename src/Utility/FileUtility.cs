/*
 * Fetches a URL into a local file as a coroutine, then reports with the caller's id whether it
 * worked: file:// URLs are copied from disk, http(s) URLs are downloaded while frames go on.
 */
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace CyneRen.Utility
{
  public static class FileUtility
  {
    private static readonly HttpClient httpClient = new HttpClient();


    public static IEnumerator DownloadFile(string id, string url, string file, Action<string, bool> onComplete)
    {
      // A fetch takes at least one frame, as a download does in the engine.
      yield return null;

      bool successful = false;
      Uri uri;
      if (!string.IsNullOrEmpty(url) && !string.IsNullOrEmpty(file) && Uri.TryCreate(url, UriKind.Absolute, out uri))
      {
        // A bare path is an absolute URI too on some systems; only a file: URL is copied.
        if (uri.IsFile && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
        {
          successful = CopyFile(uri.LocalPath, file);
        }
        else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
        {
          Task<byte[]> download = StartDownload(uri);
          while (download != null && !download.IsCompleted)
          {
            yield return null;
          }
          successful = download != null && download.Status == TaskStatus.RanToCompletion && WriteFile(file, download.Result);
        }
      }

      if (onComplete != null)
      {
        onComplete(id, successful);
      }
    }


    private static Task<byte[]> StartDownload(Uri uri)
    {
      try
      {
        return httpClient.GetByteArrayAsync(uri);
      }
      catch
      {
        return null;
      }
    }

    private static bool CopyFile(string source, string file)
    {
      try
      {
        CreateFolderOf(file);
        File.Copy(source, file, true);
        return true;
      }
      catch
      {
        return false;
      }
    }

    private static bool WriteFile(string file, byte[] bytes)
    {
      try
      {
        CreateFolderOf(file);
        File.WriteAllBytes(file, bytes);
        return true;
      }
      catch
      {
        return false;
      }
    }

    private static void CreateFolderOf(string file)
    {
      string folder = Path.GetDirectoryName(Path.GetFullPath(file));
      if (!string.IsNullOrEmpty(folder))
      {
        Directory.CreateDirectory(folder);
      }
    }
  }
}
