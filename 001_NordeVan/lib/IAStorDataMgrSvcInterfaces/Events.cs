/*
 * Data contracts for one storage event as the data service sends it to subscribers.
 * MessageEventArgs carries the event type and severity plus three parts, each its own contract: a
 * disk part, a volume part and a system part. Only members marked DataMember are serialized.
 */
using System;
using System.Runtime.Serialization;
using IAStorCommon;
using IAStorUtil;

namespace IAStorCommon
{
    /// <summary>
    /// The system part of a storage event: the state it leaves the system in and its texts.
    /// </summary>
    [DataContract]
    public class SystemEvent
    {
        [DataMember] public SystemStateType SystemState { get; set; }
        /// <summary>
        /// The title and the description are both StorageEventType values, not text.
        /// </summary>
        [DataMember] public StorageEventType EventTitle { get; set; }
        [DataMember] public StorageEventType EventDescription { get; set; }
        [DataMember] public int RemainingDays { get; set; }
        [DataMember] public string[] EventArguments { get; set; }
    }
}

namespace IAStorDataMgr
{
    /// <summary>
    /// The disk part gives the disk's type and usage and where it sits, by controller, port and
    /// phy.
    /// </summary>
    [DataContract]
    public class DiskEvent
    {
        [DataMember] public DiskType Type { get; set; }
        [DataMember] public ControllerType ParentControllerType { get; set; }
        [DataMember] public int ParentController { get; set; }
        [DataMember] public int Port { get; set; }
        [DataMember] public int Phy { get; set; }
        [DataMember] public DiskUsage Usage { get; set; }
    }

    [DataContract]
    public class VolumeEvent
    {
        [DataMember] public string VolumeName { get; set; }
    }

    /// <summary>
    /// One event of the storage data service, as it reaches a subscriber.
    /// </summary>
    [DataContract]
    public class MessageEventArgs : EventArgs
    {
        /// <summary>
        /// Gives each part an empty instance so that code building an event can set members
        /// directly. DataContractSerializer does not run constructors, so a received event's parts
        /// come only from the sent data.
        /// </summary>
        public MessageEventArgs()
        {
            DiskEvent = new DiskEvent();
            VolumeEvent = new VolumeEvent();
            SystemEvent = new SystemEvent();
        }

        [DataMember] public StorageEventType EventType { get; set; }
        [DataMember] public DiskEvent DiskEvent { get; set; }
        [DataMember] public VolumeEvent VolumeEvent { get; set; }
        [DataMember] public SystemEvent SystemEvent { get; set; }
        [DataMember] public EventSeverity Severity { get; set; }
    }
}
