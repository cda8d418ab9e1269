// Stand-in for the maker's licence and error-report web service (its SOAP client): it reaches no
// server and refuses every request: no error report is taken and no licence is activated.
using System.ServiceModel.Description;

namespace TalsaNix.WebServiceLicense
{
    public class WebServiceLicenseSoapClient
    {
        public const int ActivationRefused = 1;

        private ServiceEndpoint _endpoint = new ServiceEndpoint(new ContractDescription("WebServiceLicenseSoap"));

        public ServiceEndpoint Endpoint
        {
            get
            {
                return _endpoint;
            }
        }

        /// <summary>
        /// The report is refused: nothing is stored, and false is the answer.
        /// </summary>
        public bool LogError(string key, string data)
        {
            return false;
        }

        /// <summary>
        /// Every activation is refused: the answer is the refusal code and its message.
        /// </summary>
        public int ActivateLicense(string licenseNumber, string hid, out string message)
        {
            message = "The licence server refused the activation of licence number " + licenseNumber + ".";
            return ActivationRefused;
        }
    }
}
