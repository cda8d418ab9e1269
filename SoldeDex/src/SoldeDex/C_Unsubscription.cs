/*
 * Finds where an unsubscribe link sits in a source string by handing the search to a C_HtmlUrl
 * instance.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.IO.Compression;
using System.Net.Sockets;
using System.Timers;
using System.Windows.Forms;
using SoldeDex;

namespace SoldeDex
{
    /// <summary>
    /// 수신거부링크 관리
    /// </summary>
    public class C_Unsubscription
    {       
        C_HtmlUrl htmlUrl = new C_HtmlUrl();

        /// <summary>
		/// 수신거부 링크 찾기
		/// </summary>
		public int FindUnsubscriptionLink(string source)
        {            
            // Passes the literal key "UnsubscriptionWord" and start position 0, and returns
            // FindAttrPos's integer result unchanged.
            return htmlUrl.FindAttrPos(source, "UnsubscriptionWord", 0);                        
        }
    }
}
