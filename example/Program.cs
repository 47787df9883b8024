/*
 * Builds one window with a bordered label, a preview button and a print document, and wires their
 * events in the constructor. A click on the label starts a SingleClickProcess whose callback
 * writes the click position, and a double click clears that process's flag so the callback should
 * not overwrite the "Double click" text. The button shows the document in a
 * MIDASPrintPreviewDialog, which calls document_PrintPage to draw each page. OnPaint draws a light
 * grid and asks MessageManager before each pair of lines whether to keep going.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FENVOTRO.UI.Forms.Util;

namespace FENVOTRO.UI.Forms.Util.Example
{
	/// <summary>
	/// Shows the library in use: a label that tells a single click from a double click, a print
	/// preview with a page direction, and a grid drawn until more important messages arrive.
	/// </summary>
	public class ExampleForm : Form
	{
		private Label lblClick = new Label();
		private Button btnPreview = new Button();
		private PrintDocument document = new PrintDocument();
		/// <summary>
		/// Holds the process started by the latest click so the double-click handler can reach it;
		/// it is null until the label is first clicked.
		/// </summary>
		private SingleClickProcess singleClickProcess;

		public ExampleForm()
		{
			this.Text = "FENVOTRO.UI.Forms.Util";
			this.ClientSize = new Size(400, 300);
			this.lblClick.Text = "Click or double click here";
			this.lblClick.BorderStyle = BorderStyle.FixedSingle;
			this.lblClick.SetBounds(10, 10, 220, 30);
			this.lblClick.MouseClick += new MouseEventHandler(this.lblClick_MouseClick);
			this.lblClick.MouseDoubleClick += new MouseEventHandler(this.lblClick_MouseDoubleClick);
			this.btnPreview.Text = "Print preview";
			this.btnPreview.SetBounds(240, 10, 120, 30);
			this.btnPreview.Click += new EventHandler(this.btnPreview_Click);
			this.document.PrintPage += new PrintPageEventHandler(this.document_PrintPage);
			this.Controls.Add(this.lblClick);
			this.Controls.Add(this.btnPreview);
		}

		private void lblClick_MouseClick(object sender, MouseEventArgs e)
		{
			// Each click replaces the field, so only the newest process can still be cancelled
			// from here.
			this.singleClickProcess = new SingleClickProcess(sender, e, new SingleClickProcess.SingleClickEvent(this.lblClick_SingleClick));
		}

		private void lblClick_SingleClick(object sender, MouseEventArgs e)
		{
			this.lblClick.Text = String.Format("Single click at {0}, {1}", e.X, e.Y);
		}

		private void lblClick_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (this.singleClickProcess != null)
			{
				// Clearing the flag keeps the pending single-click callback from running, as
				// DoubleClickSuppressesSingleClick checks.
				this.singleClickProcess.isSingleClick = false;
			}
			this.lblClick.Text = "Double click";
		}

		private void btnPreview_Click(object sender, EventArgs e)
		{
			using (MIDASPrintPreviewDialog dialog = new MIDASPrintPreviewDialog())
			{
				dialog.Document = this.document;
				dialog.ShowDialog(this);
			}
		}

		private void document_PrintPage(object sender, PrintPageEventArgs e)
		{
			e.Graphics.DrawRectangle(Pens.Black, e.MarginBounds);
			for (int i = 0; i < 5; i++)
			{
				// Rows are 20 pixels apart, starting 10 pixels inside the margin box, so the third
				// row (i = 2) is drawn at MarginBounds.Top + 50.
				e.Graphics.DrawString("Line " + (i + 1) + " of the example page", this.Font, Brushes.Black,
					e.MarginBounds.Left + 10, e.MarginBounds.Top + 10 + i * 20);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// A grid of many lines, which stops as soon as a message that matters more is waiting.
			for (int i = 0; i < 80; i++)
			{
				// Once a message counts as waiting under ActionDraw, the loop ends and the
				// remaining lines are left undrawn for this paint.
				if (!MessageManager.IsMessageQueEmpty(this.Handle, MessageManager.BreakMessageMethod.ActionDraw))
				{
					break;
				}
				e.Graphics.DrawLine(Pens.LightGray, 0, 50 + i * 5, this.ClientSize.Width, 50 + i * 5);
				e.Graphics.DrawLine(Pens.LightGray, i * 5, 50, i * 5, this.ClientSize.Height);
			}
		}

		/// <summary>
		/// Windows Forms needs the UI thread to be a single-threaded apartment.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Application.Run(new ExampleForm());
		}
	}
}
