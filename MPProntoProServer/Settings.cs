/*
 * Loads the message and data port numbers once, when the class is first used, from a
 * semicolon-separated key=value file resolved against the working directory. Save writes them back
 * in the same format.
 */
using System;
using System.IO;
using System.Collections.Specialized;

namespace MPProntoProServer
{
  public class Settings
  {
    private static string CONFIG_FILE = "MPProntoProServer.config";

    public static int PortMessage { get; set; }
    public static int PortData { get; set; }

    static Settings()
    {
      int defaultMessagePort = 6906;
      int defaultDataPort = 6907;

      // A missing file, an absent key or a value that does not parse leaves the defaults.
      if (File.Exists(CONFIG_FILE))
      {
        string s = File.ReadAllText(CONFIG_FILE);
        NameValueCollection NVCollection = ParseCollection(s);
        int parsed;
        // If a key is listed twice, NameValueCollection returns a comma-joined value, which fails
        // TryParse and keeps the default.
        if (NVCollection["portmessage"] != null && int.TryParse(NVCollection["portmessage"], out parsed))
          defaultMessagePort = parsed;
                  
        if (NVCollection["portdata"] != null && int.TryParse(NVCollection["portdata"], out parsed))
          defaultDataPort = parsed;
      }

      PortMessage = defaultMessagePort;
      PortData = defaultDataPort;
    }

    public static void Save()
    {
      string s = string.Empty;

      s += string.Format("portmessage={0}", PortMessage);
      s += string.Format(";portdata={0}", PortData);

      // Overwrites the whole file; with the defaults it writes portmessage=6906;portdata=6907.
      File.WriteAllText(CONFIG_FILE, s);
    }

    private static NameValueCollection ParseCollection (string input)
    {
      NameValueCollection collection = new NameValueCollection();
      string[] tokens = input.Split(new[] { ';' });

      foreach (var token in tokens)
      {
        string[] words = token.Split(new[] { '=' });
       
        // A token without '=' adds the key with an empty value; a token with more than one '=' is
        // dropped.
        if (words.Length == 1)
        {
          collection.Add(words[0], "");
        }
        else if (words.Length == 2)
        {
          collection.Add(words[0], words[1]);
        }
      }

      return collection;
    }
  }
}
