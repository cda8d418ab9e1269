using System.Drawing;
using System.Windows.Forms;

namespace EasyEmailClient
{
    /// <summary>
    /// Panel that shows an account's notifications; warnings are drawn in WarningColor.
    /// </summary>
    public class C_NotifyPanel : Panel
    {
        private Color _warningColor = Color.Red;

        public Color WarningColor
        {
            get { return _warningColor; }
            set { _warningColor = value; }
        }
    }
}
