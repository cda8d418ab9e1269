using System.Windows.Forms;

namespace TalsaNix
{
    /// <summary>Message window with a link; FormMain closes it when the link was followed.</summary>
    public class FormMessageLink : Form
    {
    }
}
