/*
 * Shows a small top-most window describing the loaded product and its current license, filled from
 * the registry load source and the license manager's current product and certificate. The
 * constructor sets every label once, and nothing refreshes them later. ShowWizard opens a normal
 * window with an OK button. ShowBorderless hides the button, stores displayDuration from the
 * license manager, and shows the window only when that value is positive. The shared static
 * displayDuration then drives Load, which starts an auto-close timer of that many milliseconds,
 * and MouseClick, which cancels the timer and brings the OK button back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EA.UX.Forms
{
	public class MDGDeploymentWizard : Form
	{
		/// <summary>
		/// Holds the window most recently created by either Show method; MouseClick reaches the
		/// button through it, so a newer window replaces the one it refers to.
		/// </summary>
		private static MDGDeploymentWizard instance;
		/// <summary>
		/// Sets the auto-close interval in milliseconds, where zero or less means no timer. Because
		/// it is static, ShowWizard reuses whatever ShowBorderless last stored.
		/// </summary>
		private static int displayDuration;
		private IContainer components;
		private PictureBox pLogo;
		private Button btOK;
		private Label lProductName;
		private Label lVersion;
		private Label lCopyright;
		private Label lValidityDate;
		private Label lCustomerName;
		private Label lAddressLine1;
		private Label lAddressLine2;
		private Label lAddressLine3;
		private Label lAddressLine4;
		private Label lQuantity;
		private Label lMdgLoadedFrom;
		private Label lKey;
		private Label lKeyText;
		private string loadedFromText = "";
		private System.Windows.Forms.Timer closeTimer = new System.Windows.Forms.Timer();

		public MDGDeploymentWizard()
		{
			this.InitializeComponent();
			string loadedFrom;
			string loadSource = Configuration.RegistrySettings.Instance.LoadSource;
			// Compared with message strings; any other value, including null, falls through to the
			// unknown text.
			if (loadSource == Messages.ReportMessages.LoadSourceLocal)
			{
				loadedFrom = Messages.ReportMessages.LoadedLocally;
			}
			else if (loadSource == Messages.ReportMessages.LoadSourceRemote)
			{
				if (Configuration.UsageLimiter.IsLimitChecked)
				{
					loadedFrom = Messages.ReportMessages.LoadedRemoteChecked;
				}
				else
				{
					loadedFrom = Messages.ReportMessages.LoadedRemoteUnchecked;
				}
			}
			else
			{
				loadedFrom = Messages.ReportMessages.LoadedFromUnknown;
			}
			this.loadedFromText = Messages.ReportMessages.LoadedFromPrefix + " " + loadedFrom;
			this.lMdgLoadedFrom.Text = this.loadedFromText;
			NorvimexFeatures.LicenseManagerBase licenseManager = NorvimexFeatures.LicenseManagerBase.Instance;
			NorvimexFeatures.ProductInfo product = licenseManager.CurrentProduct;
			NorvimexFeatures.AppVersion version = licenseManager.CurrentProduct.Version;
			_ = licenseManager.CurrentProduct.Edition;
			NorvimexFeatures.LicenseInfo license = licenseManager.CurrentCertificate;
			this.lCopyright.Text = Messages.ReportMessages.CopyrightText;
			this.lVersion.Text = Messages.ReportMessages.VersionLabel + " " + version.VersionText + " " + string.Format(Messages.ReportMessages.BuildFormat, Messages.ReportMessages.BuildInfo);
			if (product.Component.Kind == NorvimexFeatures.SoftwareComponent.ComponentKind.pctCustomizationWorkbench)
			{
				this.lProductName.Text = product.Component.Name;
				return;
			}
			this.lProductName.Text = product.Component.Name;
			// Without a certificate only the bare component name shows; a Lite license adds the
			// edition name but no key, dates, customer or user count.
			if (license != null)
			{
				Label productLabel = this.lProductName;
				productLabel.Text = productLabel.Text + " " + NorvimexFeatures.ProductEdition.GetEditionName(license.LicenseType) + " " + Messages.ReportMessages.EditionSuffix;
				if (license.LicenseType != NorvimexFeatures.ProductEdition.EditionLevel.edLite)
				{
					this.lKeyText.Text = Messages.ReportMessages.KeyLabel;
					if (string.IsNullOrEmpty(license.LicenseId))
					{
						this.lKey.Text = Messages.ReportMessages.NoKeyText;
					}
					else
					{
						this.lKey.Text = license.LicenseId;
					}
					this.lValidityDate.Text = Messages.ReportMessages.ValidUntilLabel + " " + Hierarchy.DateFormatter.FormatDate(license.ExpiryDate);
					this.lCustomerName.Text = Messages.ReportMessages.CustomerLabel + " " + license.Company;
					// Trim drops the joining space, so two empty parts give "" and that line is
					// skipped.
					string vendorProduct = (license.Vendor + " " + license.ProductName).Trim();
					List<string> lines = new List<string>();
					if (license.Comments.Trim() != "")
					{
						lines.Add(license.Comments.Trim());
					}
					if (license.Reference.Trim() != "")
					{
						lines.Add(license.Reference.Trim());
					}
					if (vendorProduct != "")
					{
						lines.Add(vendorProduct);
					}
					if (license.AdditionalInfo.Trim() != "")
					{
						lines.Add(license.AdditionalInfo.Trim());
					}
					int lineNumber = 1;
					using (List<string>.Enumerator enumerator = lines.GetEnumerator())
					{
						// continue still runs lineNumber++, so cases 1 to 3 each fill one label;
						// case 4 breaks out of the switch to fill the fourth label, and later
						// values are ignored.
						for (; enumerator.MoveNext(); lineNumber++)
						{
							string line = enumerator.Current;
							switch (lineNumber)
							{
							case 1:
								this.lAddressLine1.Text = line;
								continue;
							case 2:
								this.lAddressLine2.Text = line;
								continue;
							case 3:
								this.lAddressLine3.Text = line;
								continue;
							case 4:
								break;
							default:
								continue;
							}
							this.lAddressLine4.Text = line;
						}
					}
					// Only exactly one user takes the singular word; zero and higher counts use
					// the plural.
					string userWord = (license.MaxUsers == 1) ? Messages.ReportMessages.UserSingular : Messages.ReportMessages.UserPlural;
					this.lQuantity.Text = Messages.ReportMessages.QuantityLabel + " " + license.MaxUsers.ToString() + " " + userWord;
				}
			}
		}

		private void MDGDeploymentWizard_Load(object sender, EventArgs e)
		{
			// The timer starts only for a positive duration; for example, 3000 closes the window
			// after three seconds unless it is clicked first.
			if (MDGDeploymentWizard.displayDuration > 0)
			{
				this.closeTimer.Interval = MDGDeploymentWizard.displayDuration;
				this.closeTimer.Tick += new EventHandler(this.CloseTimer_Tick);
				this.closeTimer.Start();
			}
		}

		internal static void ShowWizard()
		{
			MDGDeploymentWizard.instance = new MDGDeploymentWizard();
			MDGDeploymentWizard.instance.Show();
		}

		internal static void ShowBorderless()
		{
			// The returned code is used directly as the timer interval in milliseconds.
			MDGDeploymentWizard.displayDuration = NorvimexFeatures.LicenseManagerBase.Instance.GetLicenseStatusCode();
			MDGDeploymentWizard.instance = new MDGDeploymentWizard();
			MDGDeploymentWizard.instance.FormBorderStyle = FormBorderStyle.None;
			MDGDeploymentWizard.instance.StartPosition = FormStartPosition.CenterParent;
			MDGDeploymentWizard.instance.btOK.Visible = false;
			// With a non-positive value the window is built but never shown.
			if (MDGDeploymentWizard.displayDuration > 0)
			{
				MDGDeploymentWizard.instance.Show();
			}
		}

		private void CloseTimer_Tick(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btOK_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Form bounds are converted to client coordinates, so the 3-pixel black frame traces
			// the window edge and gives the borderless mode a visible outline.
			Rectangle bounds = this.RectangleToClient(this.Bounds);
			e.Graphics.DrawRectangle(new Pen(Color.Black, 3f), bounds.X, bounds.Y, bounds.Width, bounds.Height);
		}

		private void MDGDeploymentWizard_MouseClick(object sender, MouseEventArgs e)
		{
			// Stopping the timer keeps the window open; the revealed OK button becomes the way to
			// close it.
			if (MDGDeploymentWizard.displayDuration > 0)
			{
				this.closeTimer.Stop();
				MDGDeploymentWizard.instance.btOK.Visible = true;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The logo is loaded from the form resources under key pLN, labels start empty and
		/// auto-size, and the form is fixed-border, centred and top-most.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(MDGDeploymentWizard));
			this.pLogo = new PictureBox();
			this.btOK = new Button();
			this.lProductName = new Label();
			this.lVersion = new Label();
			this.lCopyright = new Label();
			this.lValidityDate = new Label();
			this.lCustomerName = new Label();
			this.lAddressLine1 = new Label();
			this.lAddressLine2 = new Label();
			this.lAddressLine3 = new Label();
			this.lAddressLine4 = new Label();
			this.lQuantity = new Label();
			this.lMdgLoadedFrom = new Label();
			this.lKey = new Label();
			this.lKeyText = new Label();
			((ISupportInitialize)this.pLogo).BeginInit();
			this.SuspendLayout();
			this.pLogo.Image = (Image)resources.GetObject("pLN.Image");
			this.pLogo.Location = new Point(11, 3);
			this.pLogo.Name = "pLN";
			this.pLogo.Size = new Size(103, 65);
			this.pLogo.SizeMode = PictureBoxSizeMode.StretchImage;
			this.pLogo.TabIndex = 0;
			this.pLogo.TabStop = false;
			this.btOK.Location = new Point(266, 254);
			this.btOK.Name = "btOK";
			this.btOK.Size = new Size(46, 23);
			this.btOK.TabIndex = 4;
			this.btOK.Text = "OK";
			this.btOK.UseVisualStyleBackColor = true;
			this.btOK.Click += new EventHandler(this.btOK_Click);
			this.lProductName.AutoSize = true;
			this.lProductName.Location = new Point(11, 86);
			this.lProductName.Name = "lProductName";
			this.lProductName.Size = new Size(0, 13);
			this.lProductName.TabIndex = 14;
			this.lVersion.AutoSize = true;
			this.lVersion.Location = new Point(11, 105);
			this.lVersion.Name = "lVersion";
			this.lVersion.Size = new Size(0, 13);
			this.lVersion.TabIndex = 15;
			this.lCopyright.AutoSize = true;
			this.lCopyright.Location = new Point(11, 124);
			this.lCopyright.Name = "lCopyright";
			this.lCopyright.Size = new Size(0, 13);
			this.lCopyright.TabIndex = 16;
			this.lValidityDate.AutoSize = true;
			this.lValidityDate.Location = new Point(11, 143);
			this.lValidityDate.Name = "lValidityDate";
			this.lValidityDate.Size = new Size(0, 13);
			this.lValidityDate.TabIndex = 17;
			this.lCustomerName.AutoSize = true;
			this.lCustomerName.Location = new Point(11, 162);
			this.lCustomerName.Name = "lCustomerName";
			this.lCustomerName.Size = new Size(0, 13);
			this.lCustomerName.TabIndex = 18;
			this.lAddressLine1.AutoSize = true;
			this.lAddressLine1.Location = new Point(28, 181);
			this.lAddressLine1.Name = "lAddressLine1";
			this.lAddressLine1.Size = new Size(0, 13);
			this.lAddressLine1.TabIndex = 19;
			this.lAddressLine2.AutoSize = true;
			this.lAddressLine2.Location = new Point(28, 200);
			this.lAddressLine2.Name = "lAddressLine2";
			this.lAddressLine2.Size = new Size(0, 13);
			this.lAddressLine2.TabIndex = 20;
			this.lAddressLine3.AutoSize = true;
			this.lAddressLine3.Location = new Point(28, 219);
			this.lAddressLine3.Name = "lAddressLine3";
			this.lAddressLine3.Size = new Size(0, 13);
			this.lAddressLine3.TabIndex = 21;
			this.lAddressLine4.AutoSize = true;
			this.lAddressLine4.Location = new Point(28, 238);
			this.lAddressLine4.Name = "lAddressLine4";
			this.lAddressLine4.Size = new Size(0, 13);
			this.lAddressLine4.TabIndex = 23;
			this.lQuantity.AutoSize = true;
			this.lQuantity.Location = new Point(11, 264);
			this.lQuantity.Name = "lQuantity";
			this.lQuantity.Size = new Size(0, 13);
			this.lQuantity.TabIndex = 24;
			this.lMdgLoadedFrom.AutoSize = true;
			this.lMdgLoadedFrom.Font = new Font("Microsoft Sans Serif", 6f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lMdgLoadedFrom.ForeColor = SystemColors.ControlDark;
			this.lMdgLoadedFrom.Location = new Point(205, 9);
			this.lMdgLoadedFrom.Name = "lMdgLoadedFrom";
			this.lMdgLoadedFrom.Size = new Size(0, 9);
			this.lMdgLoadedFrom.TabIndex = 25;
			this.lKey.AutoSize = true;
			this.lKey.Enabled = false;
			this.lKey.Font = new Font("Microsoft Sans Serif", 7f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lKey.Location = new Point(127, 52);
			this.lKey.Name = "lKey";
			this.lKey.Size = new Size(0, 13);
			this.lKey.TabIndex = 26;
			this.lKeyText.AutoSize = true;
			this.lKeyText.Font = new Font("Microsoft Sans Serif", 7f, FontStyle.Regular, GraphicsUnit.Point, 0);
			this.lKeyText.Location = new Point(127, 36);
			this.lKeyText.Name = "lKeyText";
			this.lKeyText.Size = new Size(0, 13);
			this.lKeyText.TabIndex = 27;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.Window;
			this.ClientSize = new Size(320, 282);
			this.Controls.Add(this.lKeyText);
			this.Controls.Add(this.lKey);
			this.Controls.Add(this.lMdgLoadedFrom);
			this.Controls.Add(this.lQuantity);
			this.Controls.Add(this.lAddressLine4);
			this.Controls.Add(this.lAddressLine3);
			this.Controls.Add(this.lAddressLine2);
			this.Controls.Add(this.lAddressLine1);
			this.Controls.Add(this.lCustomerName);
			this.Controls.Add(this.lValidityDate);
			this.Controls.Add(this.lCopyright);
			this.Controls.Add(this.lVersion);
			this.Controls.Add(this.lProductName);
			this.Controls.Add(this.btOK);
			this.Controls.Add(this.pLogo);
			this.FormBorderStyle = FormBorderStyle.Fixed3D;
			this.Name = "MDGDeploymentWizard";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Load += new EventHandler(this.MDGDeploymentWizard_Load);
			this.MouseClick += new MouseEventHandler(this.MDGDeploymentWizard_MouseClick);
			((ISupportInitialize)this.pLogo).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
