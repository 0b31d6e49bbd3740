/*
 * Fixed-size dialog that gates the program on a license: it can be accepted by an automatic check
 * when the form is first shown or by a 35-character key the user enters. Both paths disable the
 * key box and button while awaiting LicenseService, set LicenseAccepted and close the form on
 * success, and otherwise put a message in the status label. The caller reads LicenseAccepted after
 * ShowDialog returns. The header icon and titles are painted in OnPaint rather than placed as
 * controls.
 */
using System;
using System.Diagnostics;
using App.Text;

namespace FishingBot
{
    internal sealed class LicenseForm : System.Windows.Forms.Form
    {
        private readonly System.Windows.Forms.TextBox licenseKeyBox;
        private readonly FlatButton activateButton;
        private readonly System.Windows.Forms.Label statusLabel;
        private readonly System.Windows.Forms.LinkLabel licenseLink;
        private bool licenseAccepted;

        /// <summary>
        /// Only a successful check sets this to true, so closing the dialog any other way leaves it
        /// false.
        /// </summary>
        public bool LicenseAccepted
        {
            get { return licenseAccepted; }
            private set { licenseAccepted = value; }
        }

        public LicenseForm()
        {
            // Input is upper-cased as typed and capped at 35 characters, the exact trimmed length
            // that ValidateAsync requires.
            licenseKeyBox = new System.Windows.Forms.TextBox
            {
                PlaceholderText = StringTable.Text374(),
                CharacterCasing = System.Windows.Forms.CharacterCasing.Upper,
                MaxLength = 35,
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };
            activateButton = new FlatButton { Text = StringTable.Text375(), Primary = true };
            statusLabel = new System.Windows.Forms.Label { AutoSize = false, ForeColor = Theme.TextMuted };
            licenseLink = new System.Windows.Forms.LinkLabel { Text = StringTable.Text376(), LinkColor = Theme.Accent, ActiveLinkColor = Theme.TextPrimary, AutoSize = true };

            Text = StringTable.Text377();
            ClientSize = new System.Drawing.Size(580, 352);
            // Size is read after ClientSize is set, so pinning both limits to it keeps the dialog
            // from being resized.
            MinimumSize = Size;
            MaximumSize = Size;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            BackColor = Theme.Ink;
            ForeColor = Theme.TextPrimary;
            Font = Theme.CreateFont(10f);
            licenseKeyBox.SetBounds(38, 151, 504, 30);
            licenseKeyBox.BackColor = Theme.Night;
            licenseKeyBox.ForeColor = Theme.TextPrimary;
            licenseKeyBox.Font = Theme.CreateFont(12f);
            activateButton.SetBounds(38, 197, 160, 40);
            statusLabel.SetBounds(38, 248, 504, 46);
            licenseLink.SetBounds(38, 309, 400, 20);
            Controls.AddRange(new System.Windows.Forms.Control[] { licenseKeyBox, activateButton, statusLabel, licenseLink });
            // Pressing Enter in the key box clicks the activate button.
            AcceptButton = activateButton;

            activateButton.Click += async (_, _) => await ValidateAsync();
            licenseLink.LinkClicked += (_, _) => Process.Start(new ProcessStartInfo(StringTable.Text135()) { UseShellExecute = true });
            // On first display, runs the automatic check with the controls disabled; if it
            // succeeds, the dialog closes before the user types a key.
            Shown += async (_, _) =>
            {
                SetBusy(true, StringTable.Text557());

                try
                {
                    if (await LicenseService.a())
                    {
                        LicenseAccepted = true;
                        Close();
                    }
                    else
                    {
                        statusLabel.Text = LicenseService.Message;
                    }
                }
                catch (Exception)
                {
                    statusLabel.Text = StringTable.Text558();
                }
                finally
                {
                    // Skipped once the form is disposed, since its controls can no longer be
                    // updated.
                    if (!IsDisposed) SetBusy(false);
                }
            };
        }

        private void SetBusy(bool busy, string? status = null)
        {
            // The key box and button are always enabled or disabled together; the status text
            // changes only when one is given, so SetBusy(false) keeps the last message.
            licenseKeyBox.Enabled = activateButton.Enabled = !busy;
            if (status is not null) statusLabel.Text = status;
        }

        private async System.Threading.Tasks.Task ValidateAsync()
        {
            // Any key whose trimmed length is not exactly 35 is rejected here, before a service
            // call is made.
            if (licenseKeyBox.Text.Trim().Length != 35)
            {
                statusLabel.Text = StringTable.Text559();
                return;
            }

            SetBusy(true, StringTable.Text560());

            try
            {
                await LicenseService.A(licenseKeyBox.Text);
                LicenseAccepted = true;
                if (!IsDisposed)
                {
                    Close();
                }
            }
            catch (LicenseException exception)
            {
                if (!IsDisposed)
                {
                    statusLabel.Text = exception.Message;
                }
            }
            catch (Exception)
            {
                if (!IsDisposed)
                {
                    statusLabel.Text = StringTable.Text561();
                }
            }
            finally
            {
                if (!IsDisposed) SetBusy(false);
            }
        }

        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            // The header is drawn at fixed coordinates above the key box, which starts at y 151.
            Theme.DrawIcon(e.Graphics, new System.Drawing.RectangleF(38, 32, 55, 55), 1f);
            Theme.DrawText(e.Graphics, StringTable.Text56(), new System.Drawing.Rectangle(109, 34, 400, 40), 24, Theme.TextPrimary, true, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            Theme.DrawText(e.Graphics, StringTable.Text54(), new System.Drawing.Rectangle(111, 78, 400, 20), 9f, Theme.TextMuted, false, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
            Theme.DrawText(e.Graphics, StringTable.Text378(), new System.Drawing.Rectangle(38, 117, 470, 25), 11, Theme.TextPrimary, true, System.Windows.Forms.TextFormatFlags.VerticalCenter | System.Windows.Forms.TextFormatFlags.EndEllipsis);
        }
    }
}
