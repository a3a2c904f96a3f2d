// Stand-in for the media-centre host's utilities (MediaPortal.Util): folder listings over the
// music shares and the names of cover images. Only what the plug-in calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaPortal.Configuration;
using MediaPortal.GUI.Library;

namespace MediaPortal.Util
{
  public static class Utils
  {
    public static string AudioExtensions
    {
      get { return ".mp3,.ogg,.flac,.wav,.wma,.m4a"; }
    }

    /// <summary>The cover image of a folder is folder.jpg inside it.</summary>
    public static string GetCoverArt(string strFolder, string strFileName)
    {
      return Path.Combine(strFolder, strFileName + ".jpg");
    }

    /// <summary>The large cover image of a folder is folderL.jpg inside it.</summary>
    public static string GetLargeCoverArtName(string strFolder, string strFileName)
    {
      return Path.Combine(strFolder, strFileName + "L.jpg");
    }

    public static string RemoveTrailingSlash(string strLine)
    {
      return strLine.TrimEnd('/', '\\');
    }
  }

  /// <summary>Lists the folders and audio files of the shares named in the host's config.</summary>
  public class VirtualDirectory
  {
    private string[] extensions = new string[0];
    private readonly List<string> sharePaths = new List<string>();

    /// <summary>Takes a comma-separated list such as ".mp3,.ogg".</summary>
    public void SetExtensions(string extensionList)
    {
      extensions = extensionList.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>Reads the shares sharename0/sharepath0, sharename1/sharepath1, ... of a section.</summary>
    public void LoadSettings(string section)
    {
      sharePaths.Clear();
      using (Profile.Settings xmlreader = new Profile.Settings(Config.GetFile(Config.Dir.Config, "MediaPortal.xml")))
      {
        for (int i = 0; ; i++)
        {
          string name = xmlreader.GetValueAsString(section, "sharename" + i, "");
          string path = xmlreader.GetValueAsString(section, "sharepath" + i, "");
          if (name.Length == 0 || path.Length == 0)
          {
            break;
          }
          sharePaths.Add(Path.GetFullPath(path));
        }
      }
    }

    /// <summary>
    /// A ".." entry first, leading to the parent folder, or to "" (the list of shares) at a
    /// share's root; then the subfolders and the audio files, each sorted by name.
    /// </summary>
    public List<GUIListItem> GetDirectoryExt(string strDir)
    {
      List<GUIListItem> items = new List<GUIListItem>();
      string folder = Path.GetFullPath(strDir).TrimEnd(Path.DirectorySeparatorChar);
      bool isShareRoot = sharePaths.Any(p => p.TrimEnd(Path.DirectorySeparatorChar) == folder);
      string parent = isShareRoot ? "" : Path.GetDirectoryName(folder) ?? "";
      items.Add(new GUIListItem("..", parent));
      if (!Directory.Exists(folder))
      {
        return items;
      }
      foreach (string sub in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.Ordinal))
      {
        items.Add(new GUIListItem(Path.GetFileName(sub), sub));
      }
      foreach (string file in AudioFiles(Directory.GetFiles(folder)))
      {
        items.Add(new GUIListItem(Path.GetFileName(file), file));
      }
      return items;
    }

    internal IEnumerable<string> GetAudioFilesUnderShares()
    {
      return sharePaths.Where(Directory.Exists).SelectMany(p => AudioFiles(Directory.GetFiles(p, "*", SearchOption.AllDirectories)));
    }

    private IEnumerable<string> AudioFiles(IEnumerable<string> files)
    {
      return files.Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal);
    }
  }
}
