// Stand-in for the media-centre host's tag reader (MediaPortal.TagReader): reads tags with the
// TagLibSharp package. Only what the plug-in calls.
using System;

namespace MediaPortal.TagReader
{
  public class MusicTag
  {
    public string Title { get; set; }
    public string Artist { get; set; }
    public string Album { get; set; }
    public string Genre { get; set; }
    public int Year { get; set; }
    public int Track { get; set; }
    /// <summary>Length in seconds.</summary>
    public int Duration { get; set; }
  }

  public static class TagReader
  {
    /// <summary>Returns null where the file can't be read as audio.</summary>
    public static MusicTag ReadTag(string strFile)
    {
      try
      {
        using (TagLib.File file = TagLib.File.Create(strFile))
        {
          MusicTag tag = new MusicTag();
          tag.Title = file.Tag.Title ?? string.Empty;
          tag.Artist = file.Tag.FirstPerformer ?? string.Empty;
          tag.Album = file.Tag.Album ?? string.Empty;
          tag.Genre = file.Tag.FirstGenre ?? string.Empty;
          tag.Year = (int)file.Tag.Year;
          tag.Track = (int)file.Tag.Track;
          tag.Duration = (int)file.Properties.Duration.TotalSeconds;
          return tag;
        }
      }
      catch (Exception)
      {
        return null;
      }
    }
  }
}
