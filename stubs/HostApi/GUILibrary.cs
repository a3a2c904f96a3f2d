// Stand-in for the media-centre host's plug-in API (MediaPortal.GUI.Library): only what the
// plug-in calls. The host program itself is not rebuilt; see README.
using System;

namespace MediaPortal.GUI.Library
{
  /// <summary>A plug-in that the host starts and stops.</summary>
  public interface IPlugin
  {
    void Start();
    void Stop();
  }

  /// <summary>A plug-in that the host's configuration program lists and sets up.</summary>
  public interface ISetupForm
  {
    void ShowPlugin();
  }

  /// <summary>Names the embedded icons that the configuration program shows for a plug-in.</summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class PluginIconsAttribute : Attribute
  {
    public PluginIconsAttribute(string activatedResourceName, string deactivatedResourceName)
    {
    }
  }

  /// <summary>Writes each line with its time and level to the console.</summary>
  public static class Log
  {
    private static readonly object sync = new object();

    public static void Debug(string format, params object[] arg)
    {
      Write("Debug", string.Format(format, arg));
    }

    public static void Info(string format, params object[] arg)
    {
      Write("Info", string.Format(format, arg));
    }

    public static void Error(Exception ex)
    {
      Write("Error", ex.ToString());
    }

    private static void Write(string level, string text)
    {
      lock (sync)
      {
        Console.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", DateTime.Now, level, text);
      }
    }
  }

  /// <summary>
  /// The host looks strings up in its language files; the stand-in has none, so every id gives
  /// an empty string.
  /// </summary>
  public static class GUILocalizeStrings
  {
    public static string Get(int dwCode)
    {
      return string.Empty;
    }
  }

  /// <summary>One entry of a folder listing.</summary>
  public class GUIListItem
  {
    public GUIListItem(string label, string path)
    {
      Label = label;
      Path = path;
    }

    public string Label { get; set; }
    public string Path { get; set; }
  }
}
