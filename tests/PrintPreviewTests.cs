/*
 * Opens a MIDASPrintPreviewDialog on a landscape document and checks that its single
 * page-direction combo box starts at "Vertical", forcing portrait, and that each selection
 * rewrites DefaultPageSettings.Landscape and the rendered preview.
 */
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FENVOTRO.UI.Forms.Util.Tests
{
	public class PrintPreviewTests
	{
		private static void PumpUntilPrinted(Form dialog, ref int printed)
		{
			printed = 0;
			// Up to 100 refresh-and-pump rounds give the preview time to call PrintPage; the count
			// is reset first so an earlier render does not satisfy the check.
			for (int i = 0; i < 100 && printed == 0; i++)
			{
				dialog.Refresh();
				Application.DoEvents();
			}
			Assert.True(printed > 0);
		}

		[Fact]
		public void PageDirectionSetsOrientationAndPrintsAgain()
		{
			PrintDocument document = new PrintDocument();
			document.DefaultPageSettings.Landscape = true;
			int printed = 0;
			bool printedLandscape = false;
			document.PrintPage += delegate(object sender, PrintPageEventArgs e)
			{
				printed++;
				printedLandscape = e.PageSettings.Landscape;
			};

			using (MIDASPrintPreviewDialog dialog = new MIDASPrintPreviewDialog())
			{
				dialog.Document = document;
				dialog.Show();
				ToolStripComboBox direction = dialog.Controls.OfType<ToolStrip>()
					.SelectMany(strip => strip.Items.OfType<ToolStripComboBox>()).Single();

				Assert.Equal("Vertical", direction.SelectedItem);
				Assert.False(document.DefaultPageSettings.Landscape);
				PumpUntilPrinted(dialog, ref printed);
				Assert.False(printedLandscape);

				direction.SelectedItem = "Horizental";
				Assert.True(document.DefaultPageSettings.Landscape);
				PumpUntilPrinted(dialog, ref printed);
				Assert.True(printedLandscape);

				direction.SelectedItem = "Vertical";
				Assert.False(document.DefaultPageSettings.Landscape);
				dialog.Close();
			}
		}
	}
}
