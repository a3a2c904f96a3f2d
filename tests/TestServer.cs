/*
 * Starts one ProntoProServer plug-in for the whole test run. It runs in a temporary folder that
 * holds a host config pointing at a music share, three tagged copies of a silent MP3, a cover
 * image, an m3u playlist and a config file with two free ports. Remote connects to the message
 * port from its own loopback address, collects the complete MPPPXML messages it receives and waits
 * for the ones a test expects; it also makes one-off requests on the data port. Any use of the
 * server must come after EnsureStarted, which the Remote constructor calls. Tests run one at a
 * time, so the shared server, current directory and console are never used at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using MPProntoProServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MPProntoPro.Tests
{
  /// <summary>
  /// One server plug-in for the whole run, started as the host starts it, in a working folder
  /// that holds the host's config, a music share of tagged silent tracks and a playlist.
  /// </summary>
  public static class TestServer
  {
    /// <summary>
    /// A GUID makes the folder unique for each run.
    /// </summary>
    public static readonly string Folder = Path.Combine(Path.GetTempPath(), "mppp-tests-" + Guid.NewGuid().ToString("N"));
    public static string Music { get { return Path.Combine(Folder, "music"); } }
    public static string Playlists { get { return Path.Combine(Folder, "playlists"); } }
    public static string RockFirst { get { return Path.Combine(Music, "Rock", "01 First.mp3"); } }
    public static string RockSecond { get { return Path.Combine(Music, "Rock", "02 Second.mp3"); } }
    public static string JazzBlue { get { return Path.Combine(Music, "Jazz", "01 Blue.mp3"); } }
    public static readonly StringWriter Log = new StringWriter();
    public static int MessagePort, DataPort;
    public static ProntoProServer Plugin;
    private static readonly object sync = new object();
    /// <summary>
    /// Interlocked.Increment returns the new value, so the first remote gets 127.0.0.3.
    /// </summary>
    private static int nextAddress = 2;

    public static void EnsureStarted()
    {
      lock (sync)
      {
        // Starts the server once only; later calls return right away.
        if (Plugin != null)
          return;
        Directory.CreateDirectory(Path.Combine(Music, "Rock"));
        Directory.CreateDirectory(Path.Combine(Music, "Jazz"));
        Directory.CreateDirectory(Playlists);
        // The fixture is read from the test binaries' folder, and each track below is a copy of
        // it.
        string silence = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fixtures", "silence.mp3");
        Track(silence, RockFirst, "First Song", "Rocker", "Rock & Roll", "Rock", 1);
        Track(silence, RockSecond, "Second Song", "Rocker", "Rock & Roll", "Rock", 2);
        Track(silence, JazzBlue, "Blue", "Jazzer", "Jazz Album", "Jazz", 1);
        using (System.Drawing.Bitmap cover = new System.Drawing.Bitmap(20, 20))
          cover.Save(Path.Combine(Music, "Rock", "folder.jpg"), System.Drawing.Imaging.ImageFormat.Jpeg);
        // The entries go up one folder, so they resolve from the playlists folder into the music
        // share.
        File.WriteAllText(Path.Combine(Playlists, "mix.m3u"), "#EXTM3U\n../music/Jazz/01 Blue.mp3\n../music/Rock/02 Second.mp3\n");
        File.WriteAllText(Path.Combine(Folder, "MediaPortal.xml"),
          "<profile><section name=\"music\">" +
          "<entry name=\"sharename0\">Music</entry><entry name=\"sharepath0\">" + Music + "</entry>" +
          "<entry name=\"playlists\">" + Playlists + "</entry></section></profile>");
        // Port 0 makes the OS pick an unused port, which is released again so the server can bind
        // it.
        MessagePort = FreePort();
        DataPort = FreePort();
        File.WriteAllText(Path.Combine(Folder, "MPProntoProServer.config"), "portmessage=" + MessagePort + ";portdata=" + DataPort);
        // The plug-in is started the way the host starts it, with the working folder holding both
        // config files.
        Environment.CurrentDirectory = Folder;
        // Console output is collected into Log; the synchronized wrapper keeps writes from several
        // threads from interleaving.
        Console.SetOut(TextWriter.Synchronized(Log));
        Plugin = new ProntoProServer();
        Plugin.Start();
      }
    }

    private static void Track(string source, string target, string title, string artist, string album, string genre, uint track)
    {
      // File.Copy throws if the target exists, so each track may be created only once.
      File.Copy(source, target);
      using (TagLib.File file = TagLib.File.Create(target))
      {
        file.Tag.Title = title;
        file.Tag.Performers = new[] { artist };
        file.Tag.Album = album;
        file.Tag.Genres = new[] { genre };
        file.Tag.Track = track;
        file.Save();
      }
    }

    public static int FreePort()
    {
      TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
      listener.Start();
      int port = ((IPEndPoint)listener.LocalEndpoint).Port;
      listener.Stop();
      return port;
    }

    /// <summary>Each remote gets its own loopback address, as the server tells clients apart by address.</summary>
    public static IPAddress NewRemoteAddress()
    {
      return IPAddress.Parse("127.0.0." + Interlocked.Increment(ref nextAddress));
    }
  }

  /// <summary>A remote on the message port, with its own loopback address.</summary>
  public sealed class Remote : IDisposable
  {
    private readonly Socket socket;
    /// <summary>
    /// received holds complete messages not yet taken by a Find; pending holds text after the last
    /// complete message.
    /// </summary>
    private readonly List<string> received = new List<string>();
    private string pending = "";
    public readonly IPAddress Address;

    public Remote() : this(TestServer.NewRemoteAddress()) { }

    public Remote(IPAddress address)
    {
      TestServer.EnsureStarted();
      Address = address;
      socket = Connect(address, TestServer.MessagePort);
      // With a short receive timeout, Read returns soon when nothing arrives, so Find can check
      // its deadline.
      socket.ReceiveTimeout = 100;
    }

    private static Socket Connect(IPAddress address, int port)
    {
      Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
      // The socket binds to its own address before connecting, so the server sees a distinct
      // source address for each remote.
      s.Bind(new IPEndPoint(address, 0));
      s.Connect(new IPEndPoint(IPAddress.Loopback, port));
      return s;
    }

    /// <summary>Sends one message, dropping what came before it.</summary>
    public void Send(string xml)
    {
      // The pause and drain discard late replies to earlier messages, so an Expect only sees what
      // follows this send.
      Thread.Sleep(100);
      while (socket.Available > 0)
        Read();
      received.Clear();
      socket.Send(Encoding.ASCII.GetBytes(xml));
    }

    /// <summary>A remote that has had its greeting.</summary>
    public static Remote Greeted()
    {
      Remote remote = new Remote();
      remote.ExpectList();
      return remote;
    }

    /// <summary>Waits for the list message: 106 (send it anew) or 108 (take it from the cache).</summary>
    public string ExpectList()
    {
      return Expect(m => m.Contains("<id>106</id>") || m.Contains("<id>108</id>"), "list message", 5);
    }

    /// <summary>Waits for a message with the given id (and text in it) since the last send.</summary>
    public string Expect(int id, string containing = "", int seconds = 5)
    {
      // The default empty text matches every message, so only the id has to match.
      return Expect(m => m.Contains("<id>" + id + "</id>") && m.Contains(containing), "message " + id + " with '" + containing + "'", seconds);
    }

    /// <summary>True when no message with the given id came within the time.</summary>
    public bool Quiet(int id, double seconds)
    {
      return Find(m => m.Contains("<id>" + id + "</id>"), seconds) == null;
    }

    private string Expect(Predicate<string> match, string what, int seconds)
    {
      string found = Find(match, seconds);
      Assert.True(found != null, "no " + what + "; got: " + string.Join(" ", received));
      return found;
    }

    private string Find(Predicate<string> match, double seconds)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (true)
      {
        // A matched message is removed, so the same message cannot satisfy a second Expect.
        int index = received.FindIndex(match);
        if (index >= 0)
        {
          string message = received[index];
          received.RemoveAt(index);
          return message;
        }
        // The deadline is checked between reads, and each read may block for up to the 100 ms
        // receive timeout.
        if (watch.Elapsed.TotalSeconds > seconds)
          return null;
        Read();
      }
    }

    private void Read()
    {
      byte[] buffer = new byte[65536];
      try
      {
        int count = socket.Receive(buffer);
        pending += Encoding.ASCII.GetString(buffer, 0, count);
        // The lazy pattern takes each complete message on its own, even when several arrive in one
        // read.
        foreach (Match match in Regex.Matches(pending, "<MPPPXML>.*?</MPPPXML>"))
          received.Add(match.Value);
        // 10 is the length of "</MPPPXML>"; the text after the last closing tag is kept for the
        // next read.
        pending = pending.Substring(pending.LastIndexOf("</MPPPXML>") + 10);
      }
      catch (SocketException) { }
    }

    /// <summary>Sends a request on the data port and reads the reply until the server closes.</summary>
    public byte[] Data(string request)
    {
      // The data socket binds to the same address as the message socket, which is how the server
      // links the request to this remote.
      using (Socket s = Connect(Address, TestServer.DataPort))
      {
        s.ReceiveTimeout = 5000;
        s.Send(Encoding.ASCII.GetBytes(request));
        MemoryStream reply = new MemoryStream();
        byte[] buffer = new byte[4096];
        int count;
        // Reads until Receive returns 0 when the server closes; a gap of more than five seconds
        // throws.
        while ((count = s.Receive(buffer)) > 0)
          reply.Write(buffer, 0, count);
        return reply.ToArray();
      }
    }

    /// <summary>The texts of the next chunk of the current list.</summary>
    public List<string> Chunk()
    {
      string xml = Encoding.ASCII.GetString(Data("listbox"));
      List<string> texts = new List<string>();
      foreach (Match match in Regex.Matches(xml, "<text>(.*?)</text>"))
        texts.Add(WebUtility.HtmlDecode(match.Groups[1].Value));
      return texts;
    }

    public void Dispose()
    {
      socket.Close();
    }
  }
}
