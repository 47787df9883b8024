/*
 * Wraps user32 message-queue, paint, timer and window-long functions with matching structs and
 * constants, plus helpers that each remove at most one queued message per call and keep no state.
 * AsyncTranslateMessage dispatches the next message unless it targets a given handle, in which
 * case it reposts it. IsMessageQueEmpty classifies the next message under a BreakMessageMethod
 * rule. It returns true when the caller may keep working and false, after reposting the message,
 * when it should stop.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Drawing;

namespace FENVOTRO.UI.Forms.Util
{
	/// <summary>
	/// Handling messages directly to/from win32 to achieve higher performance.
	/// </summary>
	[SuppressUnmanagedCodeSecurityAttribute()]
	public class MessageManager
	{
		#region dll import

		private const string USER32DLL = "user32.dll";
		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern IntPtr CallWindowProc(IntPtr wndProc, IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern IntPtr DefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool DispatchMessage([In] ref MSG msg);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool GetClientRect(IntPtr hWnd, [In, Out]ref RECT rect);

		[DllImport(USER32DLL, EntryPoint="BeginPaint", CharSet=CharSet.Auto)]
		public static extern IntPtr IntBeginPaint(IntPtr hWnd, [In, Out]ref PAINTSTRUCT lpPaint);

		[DllImport(USER32DLL, EntryPoint="EndPaint", CharSet=CharSet.Auto)]
		public static extern bool IntEndPaint(IntPtr hWnd, ref PAINTSTRUCT lpPaint);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool erase);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool IsWindow(IntPtr hWnd);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool KillTimer(IntPtr hWnd, uint nIDEvent);

		/// <summary>
		/// The last argument is the remove flag; the helpers here pass 1, which takes the message
		/// off the queue, so anything they do not dispatch must be reposted or it is gone.
		/// </summary>
		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool PeekMessage([In, Out]ref MSG msg, IntPtr hwnd, int msgMin, int msgMax, int remove);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern void PostQuitMessage(int ExitCode);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern uint SendMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern int RegisterWindowMessage(string msg);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern uint SetTimer(IntPtr hWnd, uint nIDEvent, uint uElapse, IntPtr lpTimerFunc);

		/// <summary>
		/// The two SetWindowLong entry points are chosen by process bitness in the SetWindowLong
		/// helper below.
		/// </summary>
		[DllImport(USER32DLL, EntryPoint="SetWindowLong", CharSet=CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr32(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport(USER32DLL, EntryPoint="SetWindowLongPtr", CharSet=CharSet.Auto)]
		public static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool TranslateMessage([In] ref MSG msg);

		[DllImport(USER32DLL, CharSet=CharSet.Auto)]
		public static extern bool WaitMessage();

		#endregion

		#region standard win32 constants/etc

		/// <summary>
		/// Edges as Win32 expects, with right and bottom one past the last pixel, matching
		/// Rectangle.Right and Bottom, so conversions either way keep width and height.
		/// </summary>
		public struct RECT
		{
			public int left, top, right, bottom;
	
			public RECT(int left, int top, int right, int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}

			public RECT(Rectangle r)
			{
				this.left = r.Left;
				this.top = r.Top;
				this.right = r.Right;
				this.bottom = r.Bottom;
			}

			/// <summary>
			/// For example x=10, y=20, width=30, height=40 gives left 10, top 20, right 40, bottom
			/// 60.
			/// </summary>
			public static RECT FromXYWH(int x, int y, int width, int height) 
			{
				return new RECT(x, y, x + width, y + height);
			}

			public Size Size 
			{
				get 
				{
					return new Size(this.right - this.left, this.bottom - this.top);
				}
			}

			public Rectangle Rect
			{
				get
				{
					return new Rectangle(left, top, right - left, bottom - top);
				}
			}
		}

		/// <summary>
		/// Rule passed to IsMessageQueEmpty; only ActionDraw changes its result, as None and All
		/// take the same path there.
		/// </summary>
		public enum BreakMessageMethod
		{
			None = 0,
			All = 1,
			ActionDraw = 2
		}

		/// <summary>
		/// Fields follow the Win32 MSG order with the POINT split into two ints, so the struct can
		/// be passed by reference to PeekMessage and DispatchMessage.
		/// </summary>
		public struct MSG
		{
			public IntPtr hwnd;
			public int message;
			public IntPtr wParam;
			public IntPtr lParam;
			public int time;
			public int pt_x;
			public int pt_y;
		}

		public enum Messages 
		{
			WM_CHAR = 0x0102,
			WM_CHILDACTIVATE = 0x0022,
			WM_CLOSE = 0x0010,
			WM_DESTROY = 0x0002,
			WM_GETDLGCODE = 0x0087,
			WM_KEYDOWN = 0x0100,
			WM_KEYFIRST = 0x0100,
			WM_KEYLAST = 0x0108,
			WM_KEYUP = 0x0101,
			WM_LBUTTONDBLCLK = 0x0203,
			WM_LBUTTONDOWN = 0x0201,
			WM_LBUTTONUP = 0x0202,
			WM_MBUTTONDBLCLK = 0x0209,
			WM_MBUTTONDOWN = 0x0207,
			WM_MBUTTONUP = 0x0208,
			WM_MOUSEFIRST = 0x0200,
			WM_MOUSEHOVER = 0x02A1,
			WM_MOUSELAST = 0x020A,
			WM_MOUSELEAVE = 0x02A3,
			WM_MOUSEMOVE = 0x0200,
			WM_NCDESTROY = 0x0082,
			WM_NCMOUSEMOVE = 0x00A0,
			WM_PAINT = 0x000F,
			WM_PRINT = 0x0317,
			WM_PRINTCLIENT = 0x0318,
			WM_QUIT = 0x0012,
			WM_RBUTTONDBLCLK = 0x0206,
			WM_RBUTTONDOWN = 0x0204,
			WM_RBUTTONUP = 0x0205,
			WM_SETFOCUS = 0x0007,
			WM_SIZE = 0x0005,
			WM_TIMER = 0x0113,
		}

		public enum MouseKeyStates
		{
			MK_CONTROL = 0x0008,
			MK_LBUTTON = 0x0001,
			MK_MBUTTON = 0x0010,
			MK_RBUTTON = 0x0002,
			MK_SHIFT = 0x0004
		}

		public enum OLEMISC
		{
			OLEMISC_ACTIVATEWHENVISIBLE = 0x00000100, 
			OLEMISC_ACTSLIKEBUTTON = 0x00001000,       
			OLEMISC_ACTSLIKELABEL = 0x00002000,        
			OLEMISC_ALIGNABLE = 0x00008000,            
			OLEMISC_ALWAYSRUN = 0x00000800,            
			OLEMISC_CANLINKBYOLE1 = 0x00000020,        
			OLEMISC_CANTLINKINSIDE = 0x00000010,       
			OLEMISC_IGNOREACTIVATEWHENVISIBLE = 0x00080000, 
			OLEMISC_IMEMODE = 0x00040000,              
			OLEMISC_INSERTNOTREPLACE = 0x00000004,     
			OLEMISC_INSIDEOUT = 0x00000080,           
			OLEMISC_INVISIBLEATRUNTIME = 0x00000400,   
			OLEMISC_ISLINKOBJECT = 0x00000040,         
			OLEMISC_NOUIACTIVATE = 0x00004000,         
			OLEMISC_ONLYICONIC = 0x00000002,           
			OLEMISC_RECOMPOSEONRESIZE = 0x00000001,    
			OLEMISC_RENDERINGISDEVICEINDEPENDENT = 0x00000200, 
			OLEMISC_SETCLIENTSITEFIRST = 0x00020000,   
			OLEMISC_SIMPLEFRAME = 0x00010000,          
			OLEMISC_STATIC = 0x00000008,              
			OLEMISC_SUPPORTSMULTILEVELUNDO = 0x00200000, 
			OLEMISC_WANTSTOMENUMERGE = 0x00100000      
		}

		/// <summary>
		/// Mirrors the Win32 PAINTSTRUCT with the paint rectangle flattened and the 32 reserved
		/// bytes as eight ints; bool fields marshal as 4-byte BOOL values, keeping the native size.
		/// </summary>
		public struct PAINTSTRUCT
		{
			public IntPtr hdc;
			public bool fErase;
			public int rcPaint_left;
			public int rcPaint_top;
			public int rcPaint_right;
			public int rcPaint_bottom;
			public bool fRestore;
			public bool fIncUpdate;
			public int reserved1;
			public int reserved2;
			public int reserved3;
			public int reserved4;
			public int reserved5;
			public int reserved6;
			public int reserved7;
			public int reserved8;
		}

		public enum VirtualKeys
		{
			VK_CAPITAL = 0x14,
			VK_CONTROL = 0x11,
			VK_LCONTROL = 0xA2,
			VK_LMENU = 0xA4,
			VK_LSHIFT = 0xA0,
			VK_MENU = 0x12,
			VK_PAUSE = 0x13,
			VK_RCONTROL = 0xA3,
			VK_RMENU = 0xA5,
			VK_RSHIFT = 0xA1,
			VK_SHIFT = 0x10
		}

		#endregion

		#region convenience methods

		public static void AsyncTranslateMessage(IntPtr notTranslatingControl)
		{
			MSG msg = new MSG();

			// Takes one message for any window of the calling thread and returns at once when the
			// queue is empty, without waiting.
			if (PeekMessage(ref msg, IntPtr.Zero, 0, 0, 1))
			{
				// Having removed WM_QUIT would hide it from the outer loop, so a new quit is
				// posted; its exit code is 0 rather than the removed message's wParam.
				if (msg.message == (int)MessageManager.Messages.WM_QUIT)
				{
					PostQuitMessage(0);
					return;
				}

				// if this msg is not supposed to be translated, post back into queue and return immediately
				if (notTranslatingControl == msg.hwnd)
				{
					// Reposting puts the message at the end of the queue, after anything already
					// waiting there.
					PostMessage(msg.hwnd, msg.message, msg.wParam, msg.lParam);
					return;
				}

				TranslateMessage(ref msg);
				DispatchMessage(ref msg);
			}
		}

		/// <summary>
		/// Check Message Queue, and decide to continue message loop or break.
		/// </summary>
		/// <param name="brMethod">Break message rule.</param>
		/// <returns>If no more important messages, return true; Otherwise false.</returns>
		public static bool IsMessageQueEmpty(IntPtr WindowHandle, MessageManager.BreakMessageMethod brMethod)
		{
			MessageManager.MSG msg = new MSG();

			// Return true if no messages are in queue, or the message is a timer or hover message
			if (!MessageManager.PeekMessage(ref msg, IntPtr.Zero, 0, 0, 1) || 
				msg.message == (int)MessageManager.Messages.WM_TIMER ||
				msg.message == (int)MessageManager.Messages.WM_MOUSEHOVER)
			{
				// Must return true & continue if no other messages in queue right now
				return true;
			}

			// When a handle is given, messages for other windows never stop the caller: their
			// WM_PAINT is dispatched so they keep redrawing, and everything else is reposted.
			if (WindowHandle != IntPtr.Zero && msg.hwnd != WindowHandle)
			{
				// Just translate system messages, others post them back to MessageQueue
				if (msg.message == (int)MessageManager.Messages.WM_PAINT)
				{
					MessageManager.TranslateMessage(ref msg);
					MessageManager.DispatchMessage(ref msg);
				}
				else
				{
					MessageManager.PostMessage(msg.hwnd, msg.message, msg.wParam, msg.lParam);
				}
				return true;
			}

			if (brMethod == BreakMessageMethod.ActionDraw)
			{
				bool bPostBack = false, bContinue = false;
				// A WM_PAINT for the watched window is dropped without dispatch; Windows keeps
				// generating it while the update region stays invalid.
				if (msg.message == (int)MessageManager.Messages.WM_PAINT)
				{
					bContinue = true;
				}
				else if (msg.message == (int)MessageManager.Messages.WM_MOUSEMOVE &&
					msg.wParam == IntPtr.Zero)
				{
					// A wParam of 0 means no button or modifier from MouseKeyStates is held, so
					// such moves are dropped; moves with a button held fall through and stop the
					// caller.
					bContinue = true;
				}
				else if (msg.message >= (int)MessageManager.Messages.WM_KEYFIRST && 
					msg.message <= (int)MessageManager.Messages.WM_KEYLAST)
				{
					bPostBack = true;
					bContinue = true;
				}
				else if (msg.message == (int)MessageManager.Messages.WM_NCMOUSEMOVE)
				{
					bPostBack = true;
					bContinue = true;
				}
				else if (msg.message == (int)MessageManager.Messages.WM_MOUSELEAVE)
				{
					bPostBack = true;
					bContinue = true;
				}
				// Key messages, non-client moves and mouse leave are kept for later by reposting,
				// yet do not stop the caller.
				if (bPostBack)
				{
					MessageManager.PostMessage(msg.hwnd, msg.message, msg.wParam, msg.lParam);
				}
				if (bContinue)
				{
					return true;
				}
			}
			// Any other message, and every message when the rule is not ActionDraw, is reposted
			// and ends the loop.
			MessageManager.PostMessage(msg.hwnd, msg.message, msg.wParam, msg.lParam);
			return false;
		}

		public static int MakeInt32(short a, short b)
		{
			// a fills the low 16 bits and b the high 16; casting a to ushort stops sign extension.
			// For a=-1, b=2: 0xFFFF | 0x20000 = 0x2FFFF, that is 196607.
			return (int)((ushort)a | (uint)b << 16);
		}

		public static IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong)
		{
			// IntPtr.Size is 4 in a 32-bit process, where user32 exports only SetWindowLong;
			// 64-bit user32 exports SetWindowLongPtr.
			if (IntPtr.Size == 4)
			{
				return SetWindowLongPtr32(hWnd, nIndex, dwNewLong);
			}
			return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
		}

		#endregion
	}
}
