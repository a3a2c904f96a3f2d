// Stand-in for the media-centre host's player (MediaPortal.Player) and remote-command input
// (MediaPortal.InputDevices). There is no audio output: the player keeps time, so the position
// advances while playing and not while paused. Only what the plug-in calls.
using System;
using System.Threading;
using MediaPortal.GUI.Library;
using MediaPortal.Playlists;

namespace MediaPortal.Player
{
  public static class g_Player
  {
    public enum MediaType
    {
      Music
    }

    public delegate void StartedHandler(MediaType type, string filename);
    public delegate void StoppedHandler(MediaType type, int stoptime, string filename);
    public delegate void EndedHandler(MediaType type, string filename);

    public static event StartedHandler PlayBackStarted;
    public static event StoppedHandler PlayBackStopped;
    public static event EndedHandler PlayBackEnded;

    private static readonly object sync = new object();
    private static string currentFile;
    private static double duration;
    private static double positionAtResume;
    private static DateTime resumedAt;
    private static bool paused;
    private static Timer endTimer;
    private static int timerGeneration;
    private static int volume = 50;

    public static bool Playing
    {
      get { lock (sync) { return currentFile != null; } }
    }

    public static bool Paused
    {
      get { lock (sync) { return paused; } }
    }

    /// <summary>Length of the current track in seconds.</summary>
    public static double Duration
    {
      get { lock (sync) { return duration; } }
    }

    /// <summary>Position in the current track in seconds.</summary>
    public static double CurrentPosition
    {
      get { lock (sync) { return Position(); } }
    }

    /// <summary>Volume level from 0 to 100.</summary>
    internal static int Volume
    {
      get { lock (sync) { return volume; } }
      set { lock (sync) { volume = Math.Max(0, Math.Min(100, value)); } }
    }

    public static void Stop()
    {
      string file;
      int stoptime;
      lock (sync)
      {
        if (currentFile == null)
        {
          return;
        }
        file = currentFile;
        stoptime = (int)Position();
        Unload();
      }
      Log.Info("g_Player: stopped {0} at {1}s", file, stoptime);
      StoppedHandler handler = PlayBackStopped;
      if (handler != null)
      {
        handler(MediaType.Music, stoptime, file);
      }
    }

    internal static void Play(string filename, double seconds)
    {
      lock (sync)
      {
        Unload();
        currentFile = filename;
        duration = seconds;
        positionAtResume = 0;
        paused = false;
        Resume();
      }
      Log.Info("g_Player: playing {0} ({1}s)", filename, seconds);
      StartedHandler handler = PlayBackStarted;
      if (handler != null)
      {
        handler(MediaType.Music, filename);
      }
    }

    /// <summary>Pauses a playing track, or plays on a paused one.</summary>
    internal static void Pause()
    {
      lock (sync)
      {
        if (currentFile == null)
        {
          return;
        }
        if (paused)
        {
          Resume();
        }
        else
        {
          positionAtResume = Position();
          paused = true;
          CancelEndTimer();
        }
      }
    }

    /// <summary>Moves the position by the given seconds, within the track.</summary>
    internal static void SeekRelative(double seconds)
    {
      lock (sync)
      {
        if (currentFile == null)
        {
          return;
        }
        positionAtResume = Math.Max(0, Math.Min(duration, Position() + seconds));
        if (!paused)
        {
          CancelEndTimer();
          Resume();
        }
      }
    }

    private static double Position()
    {
      if (currentFile == null)
      {
        return 0;
      }
      if (paused)
      {
        return positionAtResume;
      }
      return Math.Min(duration, positionAtResume + (DateTime.UtcNow - resumedAt).TotalSeconds);
    }

    private static void Resume()
    {
      paused = false;
      resumedAt = DateTime.UtcNow;
      int generation = timerGeneration;
      endTimer = new Timer(state => OnTrackEnd(generation), null,
        TimeSpan.FromSeconds(Math.Max(0, duration - positionAtResume)), TimeSpan.FromMilliseconds(-1));
    }

    private static void CancelEndTimer()
    {
      timerGeneration++;
      if (endTimer != null)
      {
        endTimer.Dispose();
      }
    }

    private static void Unload()
    {
      CancelEndTimer();
      currentFile = null;
      paused = false;
    }

    /// <summary>Raises PlayBackEnded, then the play queue moves to its next track.</summary>
    private static void OnTrackEnd(int generation)
    {
      string file;
      lock (sync)
      {
        if (generation != timerGeneration)
        {
          return;
        }
        file = currentFile;
        Unload();
      }
      Log.Info("g_Player: ended {0}", file);
      EndedHandler handler = PlayBackEnded;
      if (handler != null)
      {
        handler(MediaType.Music, file);
      }
      PlayListPlayer.SingletonPlayer.PlayNext();
    }
  }
}

namespace MediaPortal.InputDevices
{
  using MediaPortal.Player;

  /// <summary>Acts on the player for the commands that a remote sends.</summary>
  public class InputHandler
  {
    private const double SeekStepSeconds = 5;
    private const int VolumeStep = 10;
    private readonly string deviceName;

    public InputHandler(string deviceXmlName)
    {
      deviceName = deviceXmlName;
    }

    public bool MapAction(string command)
    {
      switch (command)
      {
        case "pause": g_Player.Pause(); break;
        case "stop": g_Player.Stop(); break;
        case "next": PlayListPlayer.SingletonPlayer.PlayNext(); break;
        case "prev": PlayListPlayer.SingletonPlayer.PlayPrevious(); break;
        case "fwd": g_Player.SeekRelative(SeekStepSeconds); break;
        case "rew": g_Player.SeekRelative(-SeekStepSeconds); break;
        case "vol+": g_Player.Volume += VolumeStep; break;
        case "vol-": g_Player.Volume -= VolumeStep; break;
        default:
          Log.Info("InputHandler {0}: no action for '{1}'", deviceName, command);
          return false;
      }
      Log.Info("InputHandler {0}: '{1}' done (position {2:0.0}s, paused {3}, volume {4})", deviceName, command,
        g_Player.CurrentPosition, g_Player.Paused, g_Player.Volume);
      return true;
    }
  }
}
