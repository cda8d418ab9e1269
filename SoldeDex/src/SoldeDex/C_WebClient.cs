/*
 * Extends WebClient so each request it creates gets this instance's timeout, a per-host connection
 * limit, keep-alive and pipelining, and no caching. GetWebRequest keeps the latest request so
 * CancelAsync and Dispose can abort it. The constructor also sets process-wide ServicePointManager
 * state (TLS 1.2 and the certificate callback), which affects every connection in the process, not
 * only this client's.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace SoldeDex
{
    public class C_WebClient : System.Net.WebClient
    {
        HttpWebRequest _webRequest = null;
        int _connectionLimit = 2;
        int _timeOut = 20000;

        public C_WebClient(int timeOut = 20000, int connectionLimit = 2)
            : base()
        {
            // Out-of-range arguments fall back to defaults, so new C_WebClient(0, 0) keeps a 20000
            // ms timeout and a limit of 2.
            if (timeOut > 0)
                _timeOut = timeOut;
            _connectionLimit = connectionLimit;
            if (_connectionLimit < 1)
                _connectionLimit = 2;


            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(AcceptAllCertifications);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // 동시에 3개 이상의 HttpWebRequest로 동시에 사진을 다운로드해야하는 이슈가 있어서 작업
            _webRequest = (HttpWebRequest)base.GetWebRequest(address);
            // ConnectionLimit belongs to the host's shared ServicePoint, so it applies to every
            // request to that host in the process.
            _webRequest.ServicePoint.ConnectionLimit = _connectionLimit;
            _webRequest.KeepAlive = true;
            _webRequest.Pipelined = true;

            _webRequest.Timeout = _timeOut;

            return _webRequest;
        }

        public void CancelAsync()
        {
            if (_webRequest != null)
                _webRequest.Abort();

            base.CancelAsync();
        }

        public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Despite the name, a certificate is accepted only when there are no policy errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the most recent request is handled; any exception while getting or closing
                // its response is swallowed so base.Dispose still runs.
                if (_webRequest != null)
                {
                    WebResponse webResponse = _webRequest.GetResponse();
                    _webRequest.Abort();

                    if (webResponse != null)
                    {
                        System.IO.Stream responseStream = webResponse.GetResponseStream();
                        if (responseStream != null)
                            responseStream.Close();
                    }
                    Application.DoEvents();
                }
            }
            catch
            {
            }

            base.Dispose(disposing);
        }

        public HttpWebRequest WebRequest
        {
            get { return _webRequest; }
            set { _webRequest = value; }
        }

        public int TimeOut
        {
            set { _timeOut = value; }
            get { return _timeOut; }
        }
    }
}
