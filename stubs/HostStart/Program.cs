// Stand-in for the start of the media-centre host program: it does the host's part and no more.
//   HostStart.exe <plug-in.dll>          creates each IPlugin class of the plug-in, calls
//                                        Start(), runs until Enter, then calls Stop()
//   HostStart.exe <plug-in.dll> --setup  creates the ISetupForm class and calls ShowPlugin(),
//                                        as the host's configuration program does
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using MediaPortal.GUI.Library;

namespace HostStart
{
  static class Program
  {
    static int Main(string[] args)
    {
      if (args.Length < 1)
      {
        Console.Error.WriteLine("usage: HostStart.exe <plug-in.dll> [--setup]");
        return 2;
      }
      Type[] types = Assembly.LoadFrom(args[0]).GetTypes().Where(t => t.IsClass && !t.IsAbstract).ToArray();

      if (args.Length > 1 && args[1] == "--setup")
      {
        foreach (Type type in types.Where(t => typeof(ISetupForm).IsAssignableFrom(t)))
        {
          ((ISetupForm)Activator.CreateInstance(type)).ShowPlugin();
        }
        return 0;
      }

      List<IPlugin> plugins = types.Where(t => typeof(IPlugin).IsAssignableFrom(t))
        .Select(t => (IPlugin)Activator.CreateInstance(t)).ToList();
      foreach (IPlugin plugin in plugins)
      {
        plugin.Start();
      }
      Log.Info("Host: {0} plug-in(s) started; press Enter to stop", plugins.Count);
      if (Console.ReadLine() == null)
      {
        // No input attached: run until the process is ended.
        Thread.Sleep(Timeout.Infinite);
      }
      foreach (IPlugin plugin in plugins)
      {
        plugin.Stop();
      }
      return 0;
    }
  }
}
