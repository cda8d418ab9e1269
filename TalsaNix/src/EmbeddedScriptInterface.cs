using System.Data;
using SenderMaticPublic;

namespace EmbeddedScriptInterface
{
    /// <summary>
    /// What an embedded script implements: I_EmbeddedScripts compiles the user's code into a class
    /// that implements this interface and runs RunScript for each recipient; the script's text
    /// comes back in result.
    /// </summary>
    public interface EmbededScriptTypeDB
    {
        void RunScript(DataRow Campaign, DataRow Address, C_RunCampaign runCampaign, out string result);
    }
}
