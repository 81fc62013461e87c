/*
 * Wraps a WCF duplex channel so callers can subscribe to, unsubscribe from and query the service,
 * with the given ISubscriber receiving callbacks over the endpoint configuration named
 * "IAStorDataMgrSvc".
 */
using System;
using System.ServiceModel;
using IAStorDataMgrSvcInterfaces;

namespace IAStorIcon
{
    class DataMgrSvcConnectionProxy : DuplexClientBase<IPublisher>, IPublisher
    {
        #region Constructors

        /// <param name="instance">ISubscriber callback instance</param>
        public DataMgrSvcConnectionProxy(ISubscriber instance)
            : base(instance, "IAStorDataMgrSvc")
        {
        }
        #endregion

        #region IPublisher Members

        public bool Subscribe()
        {
            // Each member forwards straight to the service channel and returns its answer
            // unchanged.
            return Channel.Subscribe();
        }

        public bool Unsubscribe()
        {
            return Channel.Unsubscribe();
        }

        /// <summary>
        /// Get the Client Bit Values
        /// </summary>
        /// <returns> clientbit</returns>
        public bool GetClientBit()
        {
            return Channel.GetClientBit();
        }
        #endregion
    }
}
