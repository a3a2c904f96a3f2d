using System;
using System.Windows.Forms;

namespace WindowsMobile6Client
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [MTAThread]
    static void Main()
    {
      // Blocks until the main form closes, which ends the program.
      Application.Run(new MainForm());
    }
  }
}
