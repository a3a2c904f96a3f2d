// Stand-in for the media-centre host's audio-CD support (MediaPortal.GUI.Music and
// MediaPortal.Freedb). There is no audio CD drive here, so no CD is ever loaded. Only what the
// plug-in calls.
namespace MediaPortal.Freedb
{
  public class CDTrackDetail
  {
    public string Title { get; set; }
    public int Duration { get; set; }
  }

  public class CDInfoDetail
  {
    public string Artist { get; set; }
    public string Title { get; set; }
    public string Genre { get; set; }
    public int Year { get; set; }
    public CDTrackDetail[] Tracks { get; set; }

    public CDTrackDetail getTrack(int index)
    {
      return Tracks[index];
    }
  }
}

namespace MediaPortal.GUI.Music
{
  using MediaPortal.Freedb;

  public static class GUIMusicFiles
  {
    /// <summary>The loaded audio CD; always null, as there is no CD drive.</summary>
    public static CDInfoDetail MusicCD
    {
      get { return null; }
    }
  }
}
