/*
 * Holds the client's connection and display settings in static fields, loaded once by the static
 * constructor from a pipe-delimited file beside the executable and written back by Save. The
 * constructor starts from built-in defaults and replaces them only when the file splits into
 * exactly seven fields. Save writes the same seven fields in the same order the constructor reads
 * them, so the two must change together.
 */
using System;
using System.IO;
using System.Reflection;

namespace WindowsMobile6Client {
  public class Settings {
    #region Variables
    const char SETTINGS_DELIMITER = '|';

    static string CONFIG_FILE;
		#endregion

    #region Properities
    static string _mediaPortalIP_;
    public static string _MediaPortalIP_ {
      get { return _mediaPortalIP_; }
      set { _mediaPortalIP_ = value; }
    }

    static int _messagePort_;
    public static int _MessagePort_ {
      get { return _messagePort_; }
      set { _messagePort_ = value; }
    }

    static int _dataPort_;
    public static int _DataPort_ {
      get {
        return _dataPort_; 
      }
      set {
        _dataPort_ = value; 
      }
    }

    static int _entriesAtOnce_;
    public static int _EntriesAtOne_ {
      get { return _entriesAtOnce_; }
      set { _entriesAtOnce_ = value; }
    }

    static int _cacheBuffers_;
    public static int _CacheBuffers_ {
      get { return _cacheBuffers_; }
      set { _cacheBuffers_ = value; }
    }

    static int _displayTimeOut_;
    public static int _DisplayTimeOut_ {
      get { return _displayTimeOut_; }
      set { _displayTimeOut_ = value; }
    }

    static bool _downloadAlbumArt_;
    public static bool _DownloadAlbumArt_ {
      get { return _downloadAlbumArt_; }
      set { _downloadAlbumArt_ = value; }
    }

    private static string SettingsPath { 
      get {
        // Location gives the path of the executable, so the settings file sits next to the
        // program rather than in the working directory.
        string sFilePath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        sFilePath += "/" + CONFIG_FILE;
        return sFilePath;
      } 
    }
		#endregion

    #region Constructor
    static Settings()
		{
      // This must be assigned before SettingsPath is first read below, because the path is built
      // from this file name.
      CONFIG_FILE = "MPProntoProClient.config";

      // Loaded parameters
      int loadMessagePort = 6906;
      int loadDataPort = 6907;
      string loadMediaPortalIP = "127.0.0.1"; // default
      int loadEntriesAtOnce = 150;
      int loadCachedBuffers = 10;
      int loadDisplayTimeOut = 300;
      bool loadDownloadAlbumArt = true;

      // With no file present, the defaults above are kept and nothing is written until Save is
      // called.
      if (File.Exists(SettingsPath)) {
        // Read Config File
        string Content = null;
        using (var sr = new StreamReader(SettingsPath)) {
          Content = sr.ReadToEnd();
          string[] sParameter = Content.Split(SETTINGS_DELIMITER);
          // With any other field count, for example a stray delimiter inside the IP text, the
          // whole file is ignored and every default stays. A field that Convert cannot parse
          // throws, and an exception in a static constructor surfaces as a
          // TypeInitializationException on first use of Settings.
          if (sParameter.Length == 7) { // nr of parameters
            loadMessagePort = Convert.ToInt32(sParameter[0]);
            loadDataPort = Convert.ToInt32(sParameter[1]);
            loadMediaPortalIP = sParameter[2];
            loadEntriesAtOnce = Convert.ToInt32(sParameter[3]);
            loadCachedBuffers = Convert.ToInt32(sParameter[4]);
            loadDisplayTimeOut = Convert.ToInt32(sParameter[5]);
            loadDownloadAlbumArt = Convert.ToBoolean(sParameter[6]);
          }
        }
      }

      // Store retrieved parameter
      _MessagePort_ = loadMessagePort;
      _DataPort_ = loadDataPort;
      _MediaPortalIP_ = loadMediaPortalIP;
      _EntriesAtOne_ = loadEntriesAtOnce;
      _CacheBuffers_ = loadCachedBuffers;
      _DisplayTimeOut_ = loadDisplayTimeOut;
      _DownloadAlbumArt_ = loadDownloadAlbumArt;
		}
    #endregion

    #region Public Methods
    public static void Save() {
      using (var sw = new StreamWriter(SettingsPath, false)) {
        sw.Write(_MessagePort_.ToString());
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_DataPort_.ToString());
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_MediaPortalIP_);
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_EntriesAtOne_.ToString());
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_CacheBuffers_.ToString());
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_DisplayTimeOut_.ToString());
        sw.Write(SETTINGS_DELIMITER);
        sw.Write(_DownloadAlbumArt_.ToString());
      }
    }
    #endregion
  }
}
