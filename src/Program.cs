/*
 * Entry point that either writes a stop flag or runs the interactive sequence: single-instance
 * check, license dialog, intro splash, then the overlay form. With exactly one argument equal to a
 * stored string, it only writes that string to the stop-flag file in the data folder and exits
 * with 0. Any other argument count exits with 64. A named mutex allows only one interactive
 * instance, and a second launch calls the existing helper and exits. Any exception during startup
 * is shown in a message box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App.Text;
using MajesticFishing;

namespace FishingBot
{
    internal static class Program
    {
        public static int Main(string[] args)
        {
            if (args is { Length: 1 } && args[0] == StringTable.Text379())
            {
                Directory.CreateDirectory(FishingBot2.dataFolder);
                File.WriteAllText(FishingBot2.stopFlagPath, StringTable.Text379());
                return 0;
            }
            if (args.Length != 0)
            {
                return 64;
            }

            // The mutex is held until Main returns, which covers the whole Application.Run
            // lifetime.
            using var singleInstance = new System.Threading.Mutex(true, StringTable.Text380(), out var createdNew);
            if (!createdNew)
            {
                NativeGame.ShowExistingHelper();
                return 0;
            }

            AppBootstrap.ConfigureApplication();
            try
            {
                LicenseService.A();
                using (var license = new LicenseForm())
                {
                    license.ShowDialog();
                    if (!license.LicenseAccepted)
                    {
                        // Exit codes are 2 when the licence is refused, 0 when the intro is
                        // cancelled and 1 on any unhandled error.
                        return 2;
                    }
                }

                using (var intro = new SplashForm(true, true))
                {
                    intro.ShowDialog();
                    if (!intro.Completed)
                    {
                        return 0;
                    }
                }

                Application.Run(new OverlayForm(false, false, false));
                return 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, StringTable.Text56(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return 1;
            }
        }
    }
}
