/*
 * Extends the stock print preview dialog with a bottom toolstrip whose two-item drop-down sets the
 * previewed document's default orientation. Each selection change writes Landscape on the
 * document's DefaultPageSettings and invalidates the preview so the pages are laid out again. The
 * document must be assigned before the dialog loads, since loading already triggers that handler.
 */
using System.Windows.Forms;

namespace FENVOTRO.UI.Forms.Util
{
	/// <summary>
	/// Print preview dialog with a page direction selector.
	/// </summary>
	public class MIDASPrintPreviewDialog : PrintPreviewDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.ToolStrip CustomtoolStrip;
		private System.Windows.Forms.ToolStripLabel stcPageDirection;
		private System.Windows.Forms.ToolStripComboBox cmbPageDirection;

		public MIDASPrintPreviewDialog()
		{
			InitializeComponent();
		}

		private void MIDASPrintPreviewDialog_Load(object sender, System.EventArgs e)
		{
			// Moving from no selection to index 1 raises SelectedIndexChanged, so each load of the
			// dialog starts the preview in portrait.
			cmbPageDirection.SelectedIndex = 1;
		}

		private void cmbPageDirection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is the first item added, landscape; index 1 is portrait.
			switch (cmbPageDirection.SelectedIndex)
			{
				case 0:
					this.PrintPreviewControl.Document.DefaultPageSettings.Landscape = true;
					break;
				case 1:
					this.PrintPreviewControl.Document.DefaultPageSettings.Landscape = false;
					break;
			}
			this.PrintPreviewControl.InvalidatePreview();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CustomtoolStrip = new System.Windows.Forms.ToolStrip();
			this.stcPageDirection = new System.Windows.Forms.ToolStripLabel();
			this.cmbPageDirection = new System.Windows.Forms.ToolStripComboBox();
			this.CustomtoolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// CustomtoolStrip
			// 
			this.CustomtoolStrip.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.CustomtoolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stcPageDirection,
            this.cmbPageDirection});
			this.CustomtoolStrip.Location = new System.Drawing.Point(0, 511);
			this.CustomtoolStrip.Name = "CustomtoolStrip";
			this.CustomtoolStrip.Size = new System.Drawing.Size(670, 25);
			this.CustomtoolStrip.TabIndex = 2;
			this.CustomtoolStrip.Text = "toolStrip2";
			// 
			// stcPageDirection
			// 
			this.stcPageDirection.Name = "stcPageDirection";
			this.stcPageDirection.Size = new System.Drawing.Size(78, 22);
			this.stcPageDirection.Text = "Page Direction";
			// 
			// cmbPageDirection
			// 
			this.cmbPageDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbPageDirection.Items.AddRange(new object[] {
            "Horizental",
            "Vertical"});
			this.cmbPageDirection.Name = "cmbPageDirection";
			this.cmbPageDirection.Size = new System.Drawing.Size(121, 25);
			this.cmbPageDirection.SelectedIndexChanged += new System.EventHandler(this.cmbPageDirection_SelectedIndexChanged);
			// 
			// MIDASPrintPreviewDialog
			// 
			this.ClientSize = new System.Drawing.Size(670, 536);
			this.Controls.Add(this.CustomtoolStrip);
			this.Name = "MIDASPrintPreviewDialog";
			this.Load += new System.EventHandler(this.MIDASPrintPreviewDialog_Load);
			this.Controls.SetChildIndex(this.CustomtoolStrip, 0);
			this.CustomtoolStrip.ResumeLayout(false);
			this.CustomtoolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
