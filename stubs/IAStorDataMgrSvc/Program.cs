// Stand-in for IAStorDataMgrSvc, the storage data service and the storage driver behind it.
// It hosts IPublisher at the address in its App.config, sends each subscriber the current
// system state when it subscribes, and relays to every subscriber each event typed on its
// standard input, one line an event:
//   EVENT [state=STATE] [severity=SEVERITY] [title=EVENT] [disk=TYPE] [controller=TYPE]
//         [parent=N] [port=N] [phy=N] [usage=USAGE] [volume=NAME] [days=N] [args=A,B]
// EVENT is a StorageEventType without its C_STOR_HATEEVENT_TYPE_ prefix; a line whose state
// is not OK (the default) is a system-state event and becomes the current state. The
// command line may give the first current state in the same form (default: NONE state=Normal).
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using IAStorCommon;
using IAStorDataMgr;
using IAStorDataMgrSvcInterfaces;
using IAStorUtil;

namespace IAStorDataMgrSvc
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class Publisher : IPublisher
    {
        static readonly Dictionary<string, ISubscriber> Subscribers = new Dictionary<string, ISubscriber>();
        internal static MessageEventArgs CurrentState;

        public bool Subscribe()
        {
            var subscriber = OperationContext.Current.GetCallbackChannel<ISubscriber>();
            lock (Subscribers)
                Subscribers[OperationContext.Current.SessionId] = subscriber;
            Console.WriteLine("subscribed ({0})", Subscribers.Count);
            var state = CurrentState;
            // Mono's duplex client takes a callback that arrives before the reply for that reply:
            // the state goes out once the reply has.
            ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); Send(subscriber, state); });
            return true;
        }

        public bool Unsubscribe()
        {
            lock (Subscribers)
                Subscribers.Remove(OperationContext.Current.SessionId);
            Console.WriteLine("unsubscribed ({0})", Subscribers.Count);
            return true;
        }

        public bool GetClientBit()
        {
            return true;
        }

        internal static void Broadcast(MessageEventArgs e)
        {
            ISubscriber[] subscribers;
            lock (Subscribers)
                subscribers = Subscribers.Values.ToArray();
            foreach (var subscriber in subscribers)
                Send(subscriber, e);
            Console.WriteLine("sent to {0} subscriber(s)", subscribers.Length);
        }

        static void Send(ISubscriber subscriber, MessageEventArgs e)
        {
            try
            {
                subscriber.Publish(e);
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException || ex is ObjectDisposedException)
            {
                lock (Subscribers)
                    foreach (var gone in Subscribers.Where(s => s.Value == subscriber).ToList())
                        Subscribers.Remove(gone.Key);
            }
        }
    }

    static class Program
    {
        static T Parse<T>(string value, string prefix = "")
        {
            var name = Enum.GetNames(typeof(T)).FirstOrDefault(n => string.Equals(n, prefix + value, StringComparison.OrdinalIgnoreCase) || string.Equals(n, value, StringComparison.OrdinalIgnoreCase));
            if (name == null)
                throw new FormatException(string.Format("Not a {0}: {1}", typeof(T).Name, value));
            return (T)Enum.Parse(typeof(T), name);
        }

        /// <summary>Reads one event line.</summary>
        internal static MessageEventArgs ParseEvent(string line)
        {
            var words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var e = new MessageEventArgs { Severity = EventSeverity.Info };
            e.EventType = e.SystemEvent.EventDescription = Parse<StorageEventType>(words[0], "C_STOR_HATEEVENT_TYPE_");
            e.SystemEvent.SystemState = SystemStateType.OK;
            foreach (var option in words.Skip(1).Select(w => w.Split(new[] { '=' }, 2)))
            {
                var value = option.Length > 1 ? option[1] : string.Empty;
                switch (option[0].ToLowerInvariant())
                {
                    case "state": e.SystemEvent.SystemState = Parse<SystemStateType>(value); break;
                    case "severity": e.Severity = Parse<EventSeverity>(value); break;
                    case "title": e.SystemEvent.EventTitle = Parse<StorageEventType>(value, "C_STOR_HATEEVENT_TYPE_"); break;
                    case "disk": e.DiskEvent.Type = Parse<DiskType>(value, "C_STORAHCI_DISK_TYPE_"); break;
                    case "controller": e.DiskEvent.ParentControllerType = Parse<ControllerType>(value, "C_STORAHCI_CONTROLLER_TYPE_"); break;
                    case "parent": e.DiskEvent.ParentController = int.Parse(value); break;
                    case "port": e.DiskEvent.Port = int.Parse(value); break;
                    case "phy": e.DiskEvent.Phy = int.Parse(value); break;
                    case "usage": e.DiskEvent.Usage = Parse<DiskUsage>(value, "C_STORAHCI_DISK_USAGE_"); break;
                    case "volume": e.VolumeEvent.VolumeName = value; break;
                    case "days": e.SystemEvent.RemainingDays = int.Parse(value); break;
                    case "args": e.SystemEvent.EventArguments = value.Split(','); break;
                    default: throw new FormatException("Unknown option: " + option[0]);
                }
            }
            return e;
        }

        static int Main(string[] args)
        {
            Publisher.CurrentState = ParseEvent(args.Length > 0 ? string.Join(" ", args) : "NONE state=Normal");
            using (var host = new ServiceHost(typeof(Publisher)))
            {
                host.Open();
                Console.WriteLine("IAStorDataMgrSvc listening at {0}", host.Description.Endpoints[0].Address);
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    try
                    {
                        var e = ParseEvent(line);
                        if (e.SystemEvent.SystemState != SystemStateType.OK)
                            Publisher.CurrentState = e;
                        Publisher.Broadcast(e);
                    }
                    catch (FormatException ex)
                    {
                        Console.WriteLine(ex.Message);
                    }
                }
                host.Close();
            }
            return 0;
        }
    }
}
