/*
 * Runs the server plug-in in a separate host process and the client's MainForm on its own STA
 * thread, and lets tests act on and read the form through Invoke. The constructor first writes
 * configs for both sides with the same two free ports, then starts the host and waits for its
 * "started" line before it opens the window, which needs the server listening. The host's output
 * and error lines go into one locked buffer, which HostLog, HostLines and WaitFor read. Dispose
 * closes the window and sends Enter to the host so that it stops its plug-ins.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WindowsMobile6Client;
using Xunit;

namespace MPProntoPro.Tests
{
  /// <summary>
  /// The client's window on its own UI thread, against the server plug-in started with the host
  /// stand-in in a process of its own, as the README's commands start them.
  /// </summary>
  public sealed class ClientWindow : IDisposable
  {
    public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
    public readonly string HostFolder = Path.Combine(TestServer.Folder, "host");
    public readonly int MessagePort, DataPort;
    public MainForm Form;
    private Thread ui;
    private Process host;
    private readonly StringBuilder hostOutput = new StringBuilder();

    public ClientWindow()
    {
      TestServer.EnsureStarted();
      Directory.CreateDirectory(HostFolder);
      File.Copy(Path.Combine(TestServer.Folder, "MediaPortal.xml"), Path.Combine(HostFolder, "MediaPortal.xml"));
      MessagePort = TestServer.FreePort();
      DataPort = TestServer.FreePort();
      File.WriteAllText(Path.Combine(HostFolder, "MPProntoProServer.config"), "portmessage=" + MessagePort + ";portdata=" + DataPort);
      StartHost();
      // Field order: message port, data port, server IP, 2 entries at once, 10 cache buffers, 300,
      // and album art on.
      File.WriteAllText(Path.Combine(Bin, "MPProntoProClient.config"), MessagePort + "|" + DataPort + "|127.0.0.1|2|10|300|True");
      Open();
    }

    public void StartHost()
    {
      // The working directory is the folder holding MediaPortal.xml and the server config.
      ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "HostStart.exe") + "\" \"" + Path.Combine(Bin, "MPProntoProServer.dll") + "\"");
      start.WorkingDirectory = HostFolder;
      start.UseShellExecute = false;
      // With redirected input, the host's ReadLine waits for a line instead of getting null, so
      // Dispose can stop the host by sending Enter.
      start.RedirectStandardInput = true;
      start.RedirectStandardOutput = true;
      start.RedirectStandardError = true;
      host = Process.Start(start);
      host.OutputDataReceived += (s, e) => { lock (hostOutput) hostOutput.AppendLine(e.Data); };
      host.ErrorDataReceived += (s, e) => { lock (hostOutput) hostOutput.AppendLine(e.Data); };
      host.BeginOutputReadLine();
      host.BeginErrorReadLine();
      WaitFor(() => HostLog.Contains("plug-in(s) started"), "the host to start the plug-in", false);
    }

    public void KillHost()
    {
      host.Kill();
      host.WaitForExit();
    }

    public string HostLog
    {
      get { lock (hostOutput) return hostOutput.ToString(); }
    }

    public int HostLines(string text)
    {
      // Counts the lines that contain the text; tests compare counts taken before and after an
      // action.
      return HostLog.Split('\n').Count(l => l.Contains(text));
    }

    /// <summary>Opens the window, as Program.Main does, and waits until it is connected.</summary>
    private void Open()
    {
      ManualResetEvent shown = new ManualResetEvent(false);
      ui = new Thread(() =>
      {
        Form = new MainForm();
        Form.Shown += (s, e) => shown.Set();
        Application.Run(Form);
      });
      ui.SetApartmentState(ApartmentState.STA);
      ui.IsBackground = true;
      ui.Start();
      // Allows up to 30 seconds for the window to appear.
      Assert.True(shown.WaitOne(30000), "window shown");
      WaitFor(() => !Form.WAITICONPLACEHOLDER.Visible, "connected");
    }

    public T Ui<T>(Func<T> read)
    {
      // Invoke runs the call on the form's thread and blocks until it returns.
      return (T)Form.Invoke(read);
    }

    public void Ui(Action act)
    {
      Form.Invoke(act);
    }

    public void WaitFor(Func<bool> condition, string what, bool onUi = true, double seconds = 10)
    {
      Stopwatch watch = Stopwatch.StartNew();
      while (!(onUi ? Ui(condition) : condition()))
      {
        // On timeout, fails with the last 40 lines of the host log.
        Assert.True(watch.Elapsed.TotalSeconds < seconds, "timed out waiting for " + what + "\n" + string.Join("\n", HostLog.Split('\n').Reverse().Take(40).Reverse()));
        Thread.Sleep(100);
      }
    }

    public Control Find(string name)
    {
      // Searches nested controls too; the index throws if no control has that name.
      return Ui(() => Form.Controls.Find(name, true)[0]);
    }

    public string Text(string name)
    {
      return Ui(() => Find(name).Text);
    }

    /// <summary>A tap on a control, as the framework raises it.</summary>
    public void Click(string name)
    {
      Raise(Find(name), "OnClick");
    }

    public void Raise(object target, string onEvent)
    {
      // Calls the protected handler that takes EventArgs, such as OnClick, so the control raises
      // its event as the framework does.
      Ui(() => target.GetType().GetMethod(onEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(EventArgs) }, null)
        .Invoke(target, new object[] { EventArgs.Empty }));
    }

    public object Field(string name)
    {
      return typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(Form);
    }

    public void Menu(string name)
    {
      MenuItem item = (MenuItem)Field(name);
      Ui(() => item.PerformClick());
    }

    public string[] Items
    {
      get { return Ui(() => Form.LISTBOX.Items.Cast<object>().Select(o => o.ToString()).ToArray()); }
    }

    public void WaitForItems(params string[] items)
    {
      WaitFor(() => Form.LISTBOX.Items.Cast<object>().Select(o => o.ToString()).SequenceEqual(items), string.Join(", ", items));
    }

    /// <summary>Picks an entry in the list, as a tap on it does.</summary>
    public void Pick(string caption)
    {
      // IndexOf gives -1 for a caption that is not in the list, and -1 clears the selection.
      Ui(() => Form.LISTBOX.SelectedIndex = Form.LISTBOX.Items.IndexOf(caption));
    }

    public void Dispose()
    {
      if (!Form.IsDisposed)
        Ui(() => Form.Close());
      // The empty line ends the host's ReadLine, so it calls Stop on its plug-ins; the host then
      // gets up to 5 seconds to exit.
      host.StandardInput.WriteLine();
      host.WaitForExit(5000);
    }
  }
}
