using System.Configuration;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;

namespace FishingBot
{
    /// <summary>
    /// Checks licence keys with the licence server named by the LicenseServer setting and keeps the
    /// accepted key in the data folder.
    /// </summary>
    internal static class LicenseService
    {
        private static string? storedKey;

        /// <summary>Why the last check of the stored state failed.</summary>
        public static string Message { get; private set; } = "";

        private static string KeyPath => Path.Combine(FishingBot2.dataFolder, "license.key");

        /// <summary>Loads the stored licence key, if any.</summary>
        public static void A()
        {
            storedKey = File.Exists(KeyPath) ? File.ReadAllText(KeyPath).Trim() : null;
        }

        /// <summary>True only when a key is stored and the licence server accepts it.</summary>
        public static async Task<bool> a()
        {
            if (string.IsNullOrEmpty(storedKey))
            {
                Message = "No licence key is stored. Enter your key to activate.";
                return false;
            }
            var (accepted, message) = await AskServer(storedKey!);
            if (!accepted) Message = message;
            return accepted;
        }

        /// <summary>Stores the key once the server accepts it; a refusal throws with the server's message.</summary>
        public static async Task A(string key)
        {
            var (accepted, message) = await AskServer(key);
            if (!accepted) throw new LicenseException(message);
            Directory.CreateDirectory(FishingBot2.dataFolder);
            File.WriteAllText(KeyPath, key);
            storedKey = key;
        }

        private static async Task<(bool Accepted, string Message)> AskServer(string key)
        {
            using var web = new WebClient();
            web.Headers[HttpRequestHeader.ContentType] = "application/json";
            var reply = await web.UploadStringTaskAsync(ConfigurationManager.AppSettings["LicenseServer"], JsonSerializer.Serialize(new { key }));
            using var json = JsonDocument.Parse(reply);
            return (json.RootElement.GetProperty("accepted").GetBoolean(), json.RootElement.GetProperty("message").GetString() ?? "");
        }
    }
}
