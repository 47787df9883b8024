/*
 * Drives MessageManager against the calling thread's message queue, using two fixed window handles
 * whose window procedure is replaced by a delegate that records each dispatched message. The
 * constructor first empties the queue so each test starts from nothing, and Queue drains whatever
 * a test leaves so it can assert on it. Messages are posted with lParam 9 so that a message put
 * back in the queue can be recognised by its contents.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Xunit;
using Messages = FENVOTRO.UI.Forms.Util.MessageManager.Messages;
using BreakMessageMethod = FENVOTRO.UI.Forms.Util.MessageManager.BreakMessageMethod;

namespace FENVOTRO.UI.Forms.Util.Tests
{
	/// <summary>
	/// Runs on user32.dll, or on its stand-in in stubs/user32 where the OS is not Windows.
	/// </summary>
	public class MessageManagerTests
	{
		private const int GWL_WNDPROC = -4;
		private static readonly IntPtr Window = (IntPtr)0x1001;
		private static readonly IntPtr OtherWindow = (IntPtr)0x1002;

		private delegate IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		/// <summary>
		/// Kept in a field so the delegate stays reachable while its native function pointer is
		/// installed as the window procedure.
		/// </summary>
		private readonly WndProc wndProc;
		private readonly List<int> dispatched = new List<int>();

		public MessageManagerTests()
		{
			Queue();
			wndProc = delegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
			{
				dispatched.Add(msg);
				return (IntPtr)7;
			};
			MessageManager.SetWindowLong(Window, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));
			MessageManager.SetWindowLong(OtherWindow, GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));
		}

		/// <summary>
		/// Removes and returns what is left in the queue.
		/// </summary>
		private static List<MessageManager.MSG> Queue()
		{
			List<MessageManager.MSG> left = new List<MessageManager.MSG>();
			MessageManager.MSG msg = new MessageManager.MSG();
			// The last argument 1 is PM_REMOVE, and a zero handle matches messages for any window
			// of the thread, so the loop empties the whole queue.
			while (MessageManager.PeekMessage(ref msg, IntPtr.Zero, 0, 0, 1))
			{
				left.Add(msg);
			}
			return left;
		}

		private static void Post(IntPtr hWnd, Messages message, int wParam = 0)
		{
			Assert.True(MessageManager.PostMessage(hWnd, (int)message, (IntPtr)wParam, (IntPtr)9));
		}

		[Fact]
		public void AsyncTranslateMessagePumpsOneMessage()
		{
			MessageManager.AsyncTranslateMessage(Window);
			Assert.Empty(Queue());

			// A posted WM_QUIT is taken and then found again afterwards, so the call puts it back
			// rather than consuming it.
			MessageManager.PostQuitMessage(3);
			MessageManager.AsyncTranslateMessage(Window);
			MessageManager.MSG quit = Assert.Single(Queue());
			Assert.Equal((int)Messages.WM_QUIT, quit.message);

			Post(Window, Messages.WM_CHAR);
			MessageManager.AsyncTranslateMessage(Window);
			MessageManager.MSG back = Assert.Single(Queue());
			Assert.Equal(Window, back.hwnd);
			Assert.Equal((int)Messages.WM_CHAR, back.message);
			Assert.Equal((IntPtr)9, back.lParam);
			Assert.Empty(dispatched);

			// With two messages for another window queued, one call dispatches only the first
			// through the recording window procedure and leaves the second queued.
			Post(OtherWindow, Messages.WM_CHAR);
			Post(OtherWindow, Messages.WM_SIZE);
			MessageManager.AsyncTranslateMessage(Window);
			Assert.Equal(new[] { (int)Messages.WM_CHAR }, dispatched);
			Assert.Equal((int)Messages.WM_SIZE, Assert.Single(Queue()).message);
		}

		/// <summary>
		/// Columns: which window gets the message (null posts nothing), the message and its wParam,
		/// the break rule, the expected return value, whether it reaches the window procedure, and
		/// whether it is still queued afterwards. For example, an own WM_MOUSEMOVE under ActionDraw
		/// is consumed when wParam is 0, but with wParam 1 it is put back and the check returns
		/// false.
		/// </summary>
		[Theory]
		[InlineData(null, Messages.WM_PAINT, 0, BreakMessageMethod.All, true, false, false)]
		[InlineData("own", Messages.WM_TIMER, 0, BreakMessageMethod.All, true, false, false)]
		[InlineData("own", Messages.WM_MOUSEHOVER, 0, BreakMessageMethod.All, true, false, false)]
		[InlineData("other", Messages.WM_PAINT, 0, BreakMessageMethod.All, true, true, false)]
		[InlineData("other", Messages.WM_LBUTTONDOWN, 0, BreakMessageMethod.All, true, false, true)]
		[InlineData("own", Messages.WM_PAINT, 0, BreakMessageMethod.ActionDraw, true, false, false)]
		[InlineData("own", Messages.WM_MOUSEMOVE, 0, BreakMessageMethod.ActionDraw, true, false, false)]
		[InlineData("own", Messages.WM_MOUSEMOVE, 1, BreakMessageMethod.ActionDraw, false, false, true)]
		[InlineData("own", Messages.WM_KEYUP, 0, BreakMessageMethod.ActionDraw, true, false, true)]
		[InlineData("own", Messages.WM_NCMOUSEMOVE, 0, BreakMessageMethod.ActionDraw, true, false, true)]
		// 0x02A3 is the WM_MOUSELEAVE that Windows sends when the pointer leaves the window.
		[InlineData("own", (Messages)0x02A3, 0, BreakMessageMethod.ActionDraw, true, false, true)]
		[InlineData("own", Messages.WM_PAINT, 0, BreakMessageMethod.None, false, false, true)]
		[InlineData("any", Messages.WM_PAINT, 0, BreakMessageMethod.All, false, false, true)]
		public void IsMessageQueEmptyFollowsItsRules(string target, Messages message, int wParam,
			BreakMessageMethod method, bool goOn, bool isDispatched, bool isPostedBack)
		{
			// "any": the message is for another window, and the caller passes a zero handle.
			if (target != null)
			{
				Post(target == "own" ? Window : OtherWindow, message, wParam);
			}

			Assert.Equal(goOn, MessageManager.IsMessageQueEmpty(target == "any" ? IntPtr.Zero : Window, method));

			Assert.Equal(isDispatched ? new[] { (int)message } : new int[0], dispatched);
			List<MessageManager.MSG> left = Queue();
			// A message the check puts back must keep its number and its wParam.
			Assert.Equal(isPostedBack ? 1 : 0, left.Count);
			if (isPostedBack)
			{
				Assert.Equal((int)message, left[0].message);
				Assert.Equal((IntPtr)wParam, left[0].wParam);
			}
		}

		[Fact]
		public void SetWindowLongGivesBackThePreviousValue()
		{
			IntPtr window = (IntPtr)0x2001;
			Assert.Equal(IntPtr.Zero, MessageManager.SetWindowLong(window, -21, (IntPtr)5));
			Assert.Equal((IntPtr)5, MessageManager.SetWindowLong(window, -21, (IntPtr)6));
		}

		[Fact]
		public void MakeInt32AndRectFollowTheirExamples()
		{
			// 196607 is 2 × 65536 + 65535, so -1 is expected in the low 16 bits and 2 in the high
			// 16 bits.
			Assert.Equal(196607, MessageManager.MakeInt32(-1, 2));

			// FromXYWH takes a width and height, so right = 10 + 30 and bottom = 20 + 40.
			MessageManager.RECT rect = MessageManager.RECT.FromXYWH(10, 20, 30, 40);
			Assert.Equal(40, rect.right);
			Assert.Equal(60, rect.bottom);
			Assert.Equal(new Size(30, 40), rect.Size);
			Assert.Equal(new Rectangle(10, 20, 30, 40), rect.Rect);
			Assert.Equal(rect, new MessageManager.RECT(new Rectangle(10, 20, 30, 40)));
		}
	}
}
