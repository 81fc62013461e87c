using System;
using System.ServiceModel;
using System.Threading;
using IAStorDataMgrSvcInterfaces;
using IAStorIcon;

namespace IAStorDataMgr
{
    /// <summary>
    /// Connects the tray to the storage data service and hands its events on through Relay.
    /// </summary>
    public class Manager
    {
        static readonly TimeSpan CloseTimeout = TimeSpan.FromSeconds( 2 );
        DataMgrSvcConnectionProxy mProxy;

        public Manager()
        {
            Relay = new Relay();
        }

        public Relay Relay { get; private set; }

        /// <summary>
        /// Opens the service connection and subscribes; false when the service cannot be reached.
        /// </summary>
        public bool Start()
        {
            try
            {
                mProxy = new DataMgrSvcConnectionProxy( Relay );
                mProxy.Open();
                if( mProxy.Subscribe() )
                {
                    return true;
                }
            }
            catch( CommunicationException )
            {
            }
            catch( TimeoutException )
            {
            }
            catch( System.Net.Sockets.SocketException )
            {
            }
            Abort();
            return false;
        }

        /// <summary>
        /// Unsubscribes and closes the service connection.
        /// </summary>
        public void Stop()
        {
            if( mProxy == null )
            {
                return;
            }
            try
            {
                if( mProxy.State == CommunicationState.Opened )
                {
                    mProxy.Unsubscribe();
                    ( ( ICommunicationObject )mProxy ).Close( CloseTimeout );
                }
            }
            catch( CommunicationException )
            {
            }
            catch( TimeoutException )
            {
            }
            Abort();
        }

        void Abort()
        {
            if( mProxy != null )
            {
                try
                {
                    mProxy.Abort();
                }
                catch( System.Net.Sockets.SocketException )
                {
                    // Mono opens a channel that was never opened in order to abort it
                }
                mProxy = null;
            }
        }
    }

    /// <summary>
    /// Receives the service's events and raises MessageEventHandler on the thread that created it (the UI thread).
    /// </summary>
    [CallbackBehavior( UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple )]
    public class Relay : ISubscriber
    {
        readonly SynchronizationContext mContext = SynchronizationContext.Current;

        public event EventHandler<MessageEventArgs> MessageEventHandler;

        public void Publish( MessageEventArgs e )
        {
            if( mContext != null )
            {
                mContext.Post( state => Raise( e ), null );
            }
            else
            {
                Raise( e );
            }
        }

        void Raise( MessageEventArgs e )
        {
            var handler = MessageEventHandler;
            if( handler != null )
            {
                handler( this, e );
            }
        }
    }
}
