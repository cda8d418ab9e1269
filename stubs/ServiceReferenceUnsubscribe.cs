// Stand-in for the client of the maker's unsubscribe web service (ServiceReferenceUnsubscribe): the
// maker's service can't be reached from here, so every call fails the way a call to an endpoint that
// nobody answers fails, with an EndpointNotFoundException.
using System;
using System.ServiceModel;

namespace ServiceReferenceUnsubscribe
{
    public class ServiceClient
    {
        private string _remoteAddress;
        private ServiceChannel _innerChannel = new ServiceChannel();

        public ServiceClient(string endpointConfigurationName, string remoteAddress)
        {
            _remoteAddress = remoteAddress;
        }

        public ServiceChannel InnerChannel
        {
            get
            {
                return _innerChannel;
            }
        }

        // Opening an http channel sends nothing yet; the calls below are what fail.
        public void Open()
        {
        }

        public void Close()
        {
        }

        public string GetAccessCode(string email, bool create)
        {
            throw Unreachable();
        }

        public string GetList(string email, string password, string hashCode, DateTime dateSince, string format, int count)
        {
            throw Unreachable();
        }

        public string GetCount(string emailList)
        {
            throw Unreachable();
        }

        public string SendPassword(string email, string language, string hashCode, bool changePassword)
        {
            throw Unreachable();
        }

        private EndpointNotFoundException Unreachable()
        {
            return new EndpointNotFoundException("There was no endpoint listening at " + _remoteAddress + " that could accept the message.");
        }
    }

    public class ServiceChannel
    {
        public TimeSpan OperationTimeout { get; set; }
    }
}
