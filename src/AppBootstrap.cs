using System.Windows.Forms;

namespace FishingBot
{
    internal static class AppBootstrap
    {
        /// <summary>The usual WinForms set-up, which must run before the first form is made.</summary>
        public static void ConfigureApplication()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
