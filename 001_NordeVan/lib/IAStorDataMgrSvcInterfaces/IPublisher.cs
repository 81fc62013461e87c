using System.ServiceModel;
using IAStorDataMgr;

namespace IAStorDataMgrSvcInterfaces
{
    /// <summary>
    /// The storage data service's publishing contract: a subscriber gets every storage event through ISubscriber.
    /// </summary>
    [ServiceContract( SessionMode = SessionMode.Required, CallbackContract = typeof( ISubscriber ) )]
    public interface IPublisher
    {
        [OperationContract]
        bool Subscribe();

        [OperationContract]
        bool Unsubscribe();

        [OperationContract]
        bool GetClientBit();
    }

    /// <summary>
    /// The callback that delivers one storage event to a subscriber.
    /// </summary>
    public interface ISubscriber
    {
        [OperationContract( IsOneWay = true )]
        void Publish( MessageEventArgs e );
    }
}
