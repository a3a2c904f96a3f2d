// Stand-in for the media-centre host's playlists (MediaPortal.Playlists): the playlists, the
// play queue and the .m3u/.pls/.b4s/.wpl loaders. Only what the plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MediaPortal.TagReader;

namespace MediaPortal.Playlists
{
  public enum PlayListType
  {
    PLAYLIST_MUSIC,
    PLAYLIST_TEMP_MUSIC
  }

  public class PlayListItem
  {
    public enum PlayListItemType
    {
      Audio
    }

    public PlayListItemType Type { get; set; }
    public string FileName { get; set; }
    public string Description { get; set; }
    /// <summary>Length in seconds, 0 where unknown.</summary>
    public int Duration { get; set; }
    public object MusicTag { get; set; }
  }

  public class PlayList : IEnumerable<PlayListItem>
  {
    private readonly List<PlayListItem> items = new List<PlayListItem>();

    public PlayList()
    {
      Name = "";
    }

    public string Name { get; set; }

    public int Count
    {
      get { return items.Count; }
    }

    /// <summary>null where the index is out of range.</summary>
    public PlayListItem this[int index]
    {
      get { return index >= 0 && index < items.Count ? items[index] : null; }
    }

    public void Add(PlayListItem item)
    {
      items.Add(item);
    }

    public void Clear()
    {
      items.Clear();
    }

    public IEnumerator<PlayListItem> GetEnumerator()
    {
      return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

  /// <summary>The play queue: plays the tracks of the current playlist through g_Player.</summary>
  public class PlayListPlayer
  {
    private static readonly PlayListPlayer singletonPlayer = new PlayListPlayer();
    private readonly PlayList musicPlaylist = new PlayList();
    private readonly PlayList tempMusicPlaylist = new PlayList();

    private PlayListPlayer()
    {
      CurrentSong = -1;
    }

    public static PlayListPlayer SingletonPlayer
    {
      get { return singletonPlayer; }
    }

    public PlayListType CurrentPlaylistType { get; set; }

    /// <summary>Index of the track in the current playlist, -1 where none.</summary>
    public int CurrentSong { get; private set; }

    public PlayList GetPlaylist(PlayListType type)
    {
      return type == PlayListType.PLAYLIST_TEMP_MUSIC ? tempMusicPlaylist : musicPlaylist;
    }

    public void Reset()
    {
      CurrentSong = -1;
    }

    public bool Play(int iSong)
    {
      PlayListItem item = GetPlaylist(CurrentPlaylistType)[iSong];
      if (item == null)
      {
        return false;
      }
      CurrentSong = iSong;
      int duration = item.Duration;
      if (duration <= 0)
      {
        MusicTag tag = TagReader.TagReader.ReadTag(item.FileName);
        duration = tag == null ? 0 : tag.Duration;
      }
      g_Player.Play(item.FileName, duration);
      return true;
    }

    internal void PlayNext()
    {
      Play(CurrentSong + 1);
    }

    internal void PlayPrevious()
    {
      Play(CurrentSong - 1);
    }
  }

  /// <summary>Resolves a playlist entry against the playlist's folder.</summary>
  internal static class PlayListEntry
  {
    public static PlayListItem Create(string playlistFile, string entry, string description, int duration)
    {
      PlayListItem item = new PlayListItem();
      item.Type = PlayListItem.PlayListItemType.Audio;
      item.FileName = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(playlistFile)), entry.Trim()));
      item.Description = string.IsNullOrEmpty(description) ? Path.GetFileName(item.FileName) : description;
      item.Duration = Math.Max(duration, 0);
      return item;
    }

    /// <summary>Runs a loader; a file it can't read gives false.</summary>
    public static bool Load(PlayList playlist, string fileName, Action<PlayList> fill)
    {
      try
      {
        playlist.Clear();
        playlist.Name = Path.GetFileName(fileName);
        fill(playlist);
        return true;
      }
      catch (Exception ex)
      {
        Log.Error(ex);
        playlist.Clear();
        return false;
      }
    }

    public static int ParseInt(string text)
    {
      int value;
      return int.TryParse(text, out value) ? value : 0;
    }
  }

  /// <summary>.m3u: one entry a line, with optional "#EXTINF:seconds,title" lines before them.</summary>
  public class PlayListM3uIO
  {
    public bool Load(PlayList playlist, string fileName)
    {
      return PlayListEntry.Load(playlist, fileName, list =>
      {
        string title = null;
        int duration = 0;
        foreach (string line in File.ReadAllLines(fileName).Select(l => l.Trim()).Where(l => l.Length > 0))
        {
          if (line.StartsWith("#EXTINF:"))
          {
            string[] info = line.Substring(8).Split(new[] { ',' }, 2);
            duration = PlayListEntry.ParseInt(info[0]);
            title = info.Length > 1 ? info[1] : null;
          }
          else if (!line.StartsWith("#"))
          {
            list.Add(PlayListEntry.Create(fileName, line, title, duration));
            title = null;
            duration = 0;
          }
        }
      });
    }
  }

  /// <summary>.pls: FileN=, TitleN= and LengthN= keys, in the order of N.</summary>
  public class PlayListPLSIO
  {
    public bool Load(PlayList playlist, string fileName)
    {
      return PlayListEntry.Load(playlist, fileName, list =>
      {
        Dictionary<string, string> keys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string line in File.ReadAllLines(fileName))
        {
          int equals = line.IndexOf('=');
          if (equals > 0)
          {
            keys[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
          }
        }
        IEnumerable<int> numbers = keys.Keys.Where(k => k.StartsWith("File", StringComparison.OrdinalIgnoreCase))
          .Select(k => PlayListEntry.ParseInt(k.Substring(4))).OrderBy(n => n);
        foreach (int n in numbers)
        {
          string title, length;
          keys.TryGetValue("Title" + n, out title);
          keys.TryGetValue("Length" + n, out length);
          list.Add(PlayListEntry.Create(fileName, keys["File" + n], title, PlayListEntry.ParseInt(length)));
        }
      });
    }
  }

  /// <summary>.b4s: XML entries with a Playstring="file:..." attribute, a Name and a Length in ms.</summary>
  public class PlayListB4sIO
  {
    public bool Load(PlayList playlist, string fileName)
    {
      return PlayListEntry.Load(playlist, fileName, list =>
      {
        XmlDocument document = new XmlDocument();
        document.Load(fileName);
        foreach (XmlElement entry in document.GetElementsByTagName("entry"))
        {
          string file = entry.GetAttribute("Playstring");
          if (file.StartsWith("file:"))
          {
            file = file.Substring(5);
          }
          XmlNode name = entry.SelectSingleNode("Name");
          XmlNode length = entry.SelectSingleNode("Length");
          list.Add(PlayListEntry.Create(fileName, file, name == null ? null : name.InnerText,
            length == null ? 0 : PlayListEntry.ParseInt(length.InnerText) / 1000));
        }
      });
    }
  }

  /// <summary>.wpl: media elements with a src attribute.</summary>
  public class PlayListWPLIO
  {
    public bool Load(PlayList playlist, string fileName)
    {
      return PlayListEntry.Load(playlist, fileName, list =>
      {
        XmlDocument document = new XmlDocument();
        document.Load(fileName);
        foreach (XmlElement media in document.GetElementsByTagName("media"))
        {
          list.Add(PlayListEntry.Create(fileName, media.GetAttribute("src"), null, 0));
        }
      });
    }
  }
}
