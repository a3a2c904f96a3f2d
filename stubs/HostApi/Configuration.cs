// Stand-in for the media-centre host's configuration access (MediaPortal.Configuration and
// MediaPortal.Profile): only what the plug-in calls. See README for the config file it reads.
using System;
using System.IO;
using System.Xml;

namespace MediaPortal.Configuration
{
  public static class Config
  {
    public enum Dir
    {
      Config
    }

    /// <summary>Every config file of the stand-in lives in the working directory.</summary>
    public static string GetFile(Dir directory, string fileName)
    {
      return Path.Combine(Directory.GetCurrentDirectory(), fileName);
    }
  }
}

namespace MediaPortal.Profile
{
  /// <summary>
  /// Reads the host's XML config file: sections of named entries,
  /// &lt;profile&gt;&lt;section name="music"&gt;&lt;entry name="playlists"&gt;...&lt;/entry&gt;&lt;/section&gt;&lt;/profile&gt;.
  /// A missing file reads as empty.
  /// </summary>
  public class Settings : IDisposable
  {
    private readonly XmlDocument document = new XmlDocument();

    public Settings(string fileName)
    {
      if (File.Exists(fileName))
      {
        document.Load(fileName);
      }
    }

    public string GetValueAsString(string section, string entry, string strDefault)
    {
      if (document.DocumentElement == null)
      {
        return strDefault;
      }
      foreach (XmlElement sectionNode in document.DocumentElement.SelectNodes("section"))
      {
        if (sectionNode.GetAttribute("name") != section)
        {
          continue;
        }
        foreach (XmlElement entryNode in sectionNode.SelectNodes("entry"))
        {
          if (entryNode.GetAttribute("name") == entry)
          {
            return entryNode.InnerText;
          }
        }
      }
      return strDefault;
    }

    public void Dispose()
    {
    }
  }
}
