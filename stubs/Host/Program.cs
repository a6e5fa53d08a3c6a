// Stand-in for the client program that hosts the menu module: loads the trading-server stand-in,
// registers the services, and shows the Strategy Monitor screen in a window with the host's
// refresh command (F5 or the "Refresh" menu item).
using System;
using System.IO;
using System.Windows.Forms;
using O.Menu.Trade.StrategyMonitor;
using Stubs.Server;

namespace Host
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string dataFile = args.Length > 0
                ? args[0]
                : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sample-data.xml");
            if (!File.Exists(dataFile))
            {
                Console.Error.WriteLine("Data file not found: " + dataFile);
                Console.Error.WriteLine("Usage: Host.exe [data file]");
                return 1;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            StubServices.Start(dataFile);

            // The form is made first, so the UI thread's synchronization context is in place
            // before the screen's presenters capture it.
            Form form = new Form();
            form.Text = "Strategy Monitor";
            form.Width = 1280;
            form.Height = 800;
            form.StartPosition = FormStartPosition.CenterScreen;

            StrategyMonitorView view = new StrategyMonitorView();
            view.Dock = DockStyle.Fill;

            MenuStrip menu = new MenuStrip();
            ToolStripMenuItem refresh = new ToolStripMenuItem("Refresh");
            refresh.ShortcutKeys = Keys.F5;
            refresh.Click += (sender, e) => view.RefreshData();
            menu.Items.Add(refresh);

            // The view fills what the menu bar leaves: added first, docked last.
            form.Controls.Add(view);
            form.Controls.Add(menu);
            form.MainMenuStrip = menu;

            Application.Run(form);
            return 0;
        }
    }
}
