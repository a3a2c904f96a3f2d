// Stand-in for the media-centre host's music database (MediaPortal.Music.Database): holds the
// songs of every audio file under the music shares, read through the tag reader. Only what the
// plug-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MediaPortal.TagReader;
using MediaPortal.Util;

namespace MediaPortal.Music.Database
{
  /// <summary>
  /// This stub reads every file's tag once, on first use, to fill its song list; the host's music
  /// database keeps its songs in a stored database instead.
  /// </summary>
  public class Song
  {
    public string FileName { get; set; }
    public string Title { get; set; }
    public string Artist { get; set; }
    public string Album { get; set; }
    public string Genre { get; set; }
    public int Year { get; set; }
    public int Track { get; set; }
    public int Duration { get; set; }

    public MusicTag ToMusicTag()
    {
      MusicTag tag = new MusicTag();
      tag.Title = Title;
      tag.Artist = Artist;
      tag.Album = Album;
      tag.Genre = Genre;
      tag.Year = Year;
      tag.Track = Track;
      tag.Duration = Duration;
      return tag;
    }
  }

  public class AlbumInfo
  {
    public string Album { get; set; }
    /// <summary>The album's artists, joined with ", " where there are several.</summary>
    public string AlbumArtist { get; set; }
  }

  public class MusicDatabase
  {
    private static MusicDatabase instance;
    private static readonly object sync = new object();
    private readonly List<Song> songs = new List<Song>();

    private MusicDatabase()
    {
      VirtualDirectory shares = new VirtualDirectory();
      shares.SetExtensions(Utils.AudioExtensions);
      shares.LoadSettings("music");
      foreach (string file in shares.GetAudioFilesUnderShares())
      {
        MusicTag tag = TagReader.TagReader.ReadTag(file);
        if (tag == null)
        {
          continue;
        }
        Song song = new Song();
        song.FileName = file;
        song.Title = tag.Title;
        song.Artist = tag.Artist;
        song.Album = tag.Album;
        song.Genre = tag.Genre;
        song.Year = tag.Year;
        song.Track = tag.Track;
        song.Duration = tag.Duration;
        songs.Add(song);
      }
    }

    /// <summary>Scans the music shares on first use.</summary>
    public static MusicDatabase Instance
    {
      get
      {
        lock (sync)
        {
          if (instance == null)
          {
            instance = new MusicDatabase();
          }
          return instance;
        }
      }
    }

    public bool GetSongByFileName(string strFileName, ref Song song)
    {
      Song found = songs.FirstOrDefault(s => s.FileName == strFileName);
      if (found == null)
      {
        return false;
      }
      song = found;
      return true;
    }

    public void GetAllAlbums(ref List<AlbumInfo> albums)
    {
      albums.Clear();
      foreach (var group in songs.Where(s => s.Album.Length > 0).GroupBy(s => s.Album))
      {
        AlbumInfo info = new AlbumInfo();
        info.Album = group.Key;
        info.AlbumArtist = string.Join(", ", group.Select(s => s.Artist).Where(a => a.Length > 0).Distinct());
        albums.Add(info);
      }
    }

    public void GetSongsByAlbum(string album, ref ArrayList songList)
    {
      songList.Clear();
      songList.AddRange(songs.Where(s => s.Album == album).ToList());
    }

    public void GetAllArtists(ref ArrayList artists)
    {
      artists.Clear();
      artists.AddRange(songs.Select(s => s.Artist).Where(a => a.Length > 0).Distinct().ToList());
    }

    public void GetSongsByArtist(string artist, ref List<Song> songList)
    {
      songList.Clear();
      songList.AddRange(songs.Where(s => s.Artist == artist));
    }

    public void GetGenres(ref ArrayList genres)
    {
      genres.Clear();
      genres.AddRange(songs.Select(s => s.Genre).Where(g => g.Length > 0).Distinct().OrderBy(g => g, StringComparer.Ordinal).ToList());
    }

    public void GetSongsByGenre(string genre, ref List<Song> songList)
    {
      songList.Clear();
      songList.AddRange(songs.Where(s => s.Genre == genre));
    }
  }
}
