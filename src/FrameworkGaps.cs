global using static FishingBot.FrameworkGaps;
using System;
using System.Linq;
using System.Windows.Forms;

namespace System.Runtime.CompilerServices
{
    /// <summary>Lets records compile for net48, which lacks this marker type.</summary>
    internal static class IsExternalInit { }
}

namespace FishingBot
{
    /// <summary>
    /// Members that the program uses and net48 lacks. The global using static above lets the bare
    /// Clamp in SplashRenderer find the Math extension.
    /// </summary>
    internal static class FrameworkGaps
    {
        extension(Math)
        {
            public static double Clamp(double value, double min, double max)
                => value < min ? min : value > max ? max : value;
        }

        extension(TextBox box)
        {
            /// <summary>A muted hint shown inside the box while it is empty.</summary>
            public string PlaceholderText
            {
                get => box.Controls.OfType<Label>().FirstOrDefault()?.Text ?? "";
                set
                {
                    var hint = box.Controls.OfType<Label>().FirstOrDefault();
                    if (hint is null)
                    {
                        hint = new Label { Dock = DockStyle.Fill, ForeColor = Theme.TextMuted, Visible = box.TextLength == 0 };
                        hint.Click += (_, _) => box.Focus();
                        box.TextChanged += (_, _) => hint.Visible = box.TextLength == 0;
                        box.Controls.Add(hint);
                    }
                    hint.Text = value;
                }
            }
        }
    }
}
