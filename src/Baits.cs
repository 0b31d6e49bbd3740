using System.Collections.Generic;
using System.Drawing;

namespace MajesticFishing
{
    internal enum BaitKind
    {
        None,
        Worm,
        Maggot,
        Corn,
        Bread,
        Shrimp
    }

    internal static class BaitCatalog
    {
        /// <summary>The kinds that can be ordered: all but None.</summary>
        public static readonly BaitKind[] OrderableKinds = { BaitKind.Worm, BaitKind.Maggot, BaitKind.Corn, BaitKind.Bread, BaitKind.Shrimp };

        /// <summary>The name shown for a kind.</summary>
        public static string DisplayName(BaitKind kind) => kind.ToString();
    }

    internal static class BaitImages
    {
        private static readonly Dictionary<BaitKind, Image> images = new();

        /// <summary>Draws the kind's image. The art is not in the program, so each kind has a blank placeholder.</summary>
        public static void DrawBait(Graphics graphics, BaitKind kind, Rectangle bounds)
        {
            if (!images.TryGetValue(kind, out var image))
            {
                images[kind] = image = new Bitmap(56, 56);
                using (var blank = Graphics.FromImage(image))
                    blank.Clear(FishingBot.Theme.Border);
            }
            graphics.DrawImage(image, bounds);
        }
    }
}
