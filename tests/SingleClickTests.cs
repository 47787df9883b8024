/*
 * Checks that a SingleClickProcess calls its callback once, with the sender and arguments it was
 * built with, unless isSingleClick is cleared before the double-click time has passed.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Xunit;

namespace FENVOTRO.UI.Forms.Util.Tests
{
	public class SingleClickTests
	{
		private static void PumpPastDoubleClickTime()
		{
			Stopwatch watch = Stopwatch.StartNew();
			// Pumping messages for three double-click times gives the process's delayed callback
			// room to fire before the count is checked.
			while (watch.ElapsedMilliseconds < SystemInformation.DoubleClickTime * 3)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
		}

		[Fact]
		public void SingleClickRunsOnceWithOriginalArguments()
		{
			object sender = new object();
			MouseEventArgs args = new MouseEventArgs(MouseButtons.Left, 1, 5, 7, 0);
			int calls = 0;
			new SingleClickProcess(sender, args, delegate(object s, MouseEventArgs e)
			{
				calls++;
				Assert.Same(sender, s);
				Assert.Same(args, e);
			});

			PumpPastDoubleClickTime();

			Assert.Equal(1, calls);
		}

		[Fact]
		public void DoubleClickSuppressesSingleClick()
		{
			int calls = 0;
			SingleClickProcess process = new SingleClickProcess(this, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0),
				delegate(object s, MouseEventArgs e) { calls++; });
			process.isSingleClick = false;

			PumpPastDoubleClickTime();

			Assert.Equal(0, calls);
		}
	}
}
