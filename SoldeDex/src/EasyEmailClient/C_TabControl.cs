using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EasyEmailClient
{
    /// <summary>
    /// TabControl whose tab captions and border can be hidden, so that its pages serve as the
    /// steps of a wizard or the panes of a window that switches them from its own buttons.
    /// </summary>
    public class C_TabControl : TabControl
    {
        private const int WM_LBUTTONDOWN = 0x0201;

        private bool _showTabCaptions = false;
        private bool _enableTabCaptions = false;
        private bool _showBoder = true;
        private int _orderIndexOfSelectedPage = -1;
        private bool _mouseDown = false;

        public C_TabControl(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>False hides the captions; the pages then fill the control.</summary>
        [DefaultValue(false)]
        public bool ShowTabCaptions
        {
            get { return _showTabCaptions; }
            set { _showTabCaptions = value; RefreshLayout(); }
        }

        /// <summary>False keeps a click on a caption from changing the page.</summary>
        public bool EnableTabCaptions
        {
            get { return _enableTabCaptions; }
            set { _enableTabCaptions = value; }
        }

        /// <summary>False lets the pages cover the frame drawn around them.</summary>
        [DefaultValue(true)]
        public bool ShowBoder
        {
            get { return _showBoder; }
            set { _showBoder = value; RefreshLayout(); }
        }

        /// <summary>The page index the designer last had open; the running window does not read it.</summary>
        public int OrderIndexOfSelectedPage
        {
            get { return _orderIndexOfSelectedPage; }
            set { _orderIndexOfSelectedPage = value; }
        }

        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle rect = base.DisplayRectangle;
                Rectangle client = this.ClientRectangle;
                int border = rect.Left - client.Left;
                int top = _showTabCaptions ? rect.Top : (_showBoder ? border : 0);
                if (!_showBoder) { border = 0; }
                return new Rectangle(client.Left + border, client.Top + top,
                    Math.Max(0, client.Width - 2 * border), Math.Max(0, client.Height - top - border));
            }
        }

        private void RefreshLayout()
        {
            foreach (TabPage page in this.TabPages)
            {
                page.Bounds = this.DisplayRectangle;
            }
            this.Invalidate();
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (_mouseDown && !_enableTabCaptions) { e.Cancel = true; }
            base.OnSelecting(e);
        }

        protected override void WndProc(ref Message m)
        {
            // The page change of a click arrives while the click message is still handled
            // (on Windows as a nested notify message), so the flag stays set until it returns.
            bool mouseDown = _mouseDown;
            if (m.Msg == WM_LBUTTONDOWN) { _mouseDown = true; }
            try
            {
                base.WndProc(ref m);
            }
            finally
            {
                _mouseDown = mouseDown;
            }
        }
    }
}
