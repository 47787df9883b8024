using System;
using System.Windows.Forms;

namespace FENVOTRO.UI.Forms.Util
{
	/// <summary>
	/// SingleClickProcess class provides a solution to control the conflicted events, 
	/// such as DoubleClickEvent and SingleClickEvent on the same object.
	/// </summary>
	public class SingleClickProcess
	{
        /// <summary>
        /// Delegate to link to the single click handler.
        /// </summary>
		public delegate void SingleClickEvent(object sender, MouseEventArgs e);
		/// <summary>
		/// The delegate, sender and mouse arguments are held so the single-click handler can be
		/// called later with the original event data.
		/// </summary>
		private SingleClickEvent singleClickEvent;
		private object sender;
		private MouseEventArgs e;
        /// <summary>
        /// Gets or sets a value to represent the SingleClickEvent 
        /// will happen or not when it was raised.
        /// </summary>
        public bool isSingleClick = true;
        private Timer doubleClickTimer = new Timer();

        /// <summary>
        /// Constructor to create a single click process watcher.
        /// </summary>
        /// <param name="sender">System.Object; The object that trigger the event.</param>
        /// <param name="me">MouseEventArags; A state indicates the mouse event.</param>
        /// <param name="se">SingleClickEvent; The function to deal with the event.</param>
        public SingleClickProcess(object sender, MouseEventArgs me, SingleClickEvent se)
        {
            this.singleClickEvent = new SingleClickEvent(se);
            this.sender = sender;
            this.e = me;
            this.isSingleClick = true;

            // Wait exactly one system double-click interval in milliseconds, so a second click can
            // still arrive and set isSingleClick to false before this fires.
            this.doubleClickTimer.Interval = SystemInformation.DoubleClickTime;
            this.doubleClickTimer.Tick += new EventHandler(doubleClickTimer_Tick);
            this.doubleClickTimer.Start();
        }

        /// <summary>
        /// Runs on the UI thread because the timer is a Windows Forms timer. It is stopped first so
        /// the handler runs at most once per instance.
        /// </summary>
        private void doubleClickTimer_Tick(object sender, EventArgs e)
        {
            doubleClickTimer.Stop();

            // isSingleClick is read only here, so it must be set to false before the interval ends
            // to suppress the call.
            if (isSingleClick == true)
            {
                this.singleClickEvent(this.sender, this.e);
            }
        }
	}
}
