/*
 * Turns storage and system event messages into localized balloon text.
 * GetStorageEventStringFromType is the lookup table from an event type to a localized template,
 * and it returns the caller's platformString for any type it does not list. GetBalloonEvent picks
 * a template for a storage event and fills its placeholders according to the event's group: disk
 * type and location, disk type and usage, volume name, or nothing. GetBalloonInfo wraps that text
 * with a title and severity into a BalloonInfo, and GetLogOnBalloonInfo builds a separate summary
 * balloon from the overall system state. GetSystemEventStringFromType formats a system event's own
 * description with its arguments.
 */
using System;
using IAStorDataMgr;
using IAStorCommon;
using System.Globalization;
using IAStorUtil;


namespace IAStorIcon
{
    public sealed class BalloonInfoFactory
    {

        /// <summary>
        /// The constructor is private and every member is static, so the class is never
        /// instantiated and is used only through its static methods.
        /// </summary>
        private BalloonInfoFactory() { }

        /// <summary>
        /// Builds the balloon body for a storage event. A null event, or a type outside the four
        /// groups below, returns platformString unchanged. Each group formats the template from
        /// GetStorageEventStringFromType with its own fixed set of arguments, so a template that
        /// refers to a placeholder beyond those arguments makes string.Format throw
        /// FormatException.
        /// </summary>
        public static string GetBalloonEvent(MessageEventArgs e, string platformString)
        {
            if (e == null)
                return platformString;

            switch (e.EventType)
            {
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P0:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P1:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P4:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_NEW_DEVICE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_NVME_P4:
                    {
                        // The disk-type text falls back to I_3_0_6 when the disk is not SATA, SAS,
                        // NVMe or SCSI.
                        string eventType = L10N.IAStorIcon.I_3_0_6;
                        if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SATA)
                            eventType = L10N.IAStorIcon.I_3_0_8;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SAS)
                            eventType = L10N.IAStorIcon.I_3_0_7;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_NVME)
                            eventType = L10N.IAStorIcon.I_4_3_0;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SCSI)
                            eventType = L10N.IAStorIcon.I_5_0_0;

                        string PortSource = L10N.IAStorIcon.I_3_0_13;
                        // Disks under SAS, RAID or CSE controllers are located by controller and
                        // Port, and all others by controller and Phy. For example, controller 0
                        // and port 3 give "<I_3_0_1> 0, <I_3_0_2> 3".
                        if (e.DiskEvent.ParentControllerType == ControllerType.C_STORAHCI_CONTROLLER_TYPE_SAS || e.DiskEvent.ParentControllerType == ControllerType.C_STORAHCI_CONTROLLER_TYPE_RAID || e.DiskEvent.ParentControllerType == ControllerType.C_STORAHCI_CONTROLLER_TYPE_CSE)
                            PortSource = string.Format(CultureInfo.CurrentCulture,"{0} {1}, {2} {3}", L10N.IAStorIcon.I_3_0_1, e.DiskEvent.ParentController, L10N.IAStorIcon.I_3_0_2, e.DiskEvent.Port);
                        else
                            PortSource = string.Format(CultureInfo.CurrentCulture, "{0} {1}, {2} {3}", L10N.IAStorIcon.I_3_0_1, e.DiskEvent.ParentController, L10N.IAStorIcon.I_3_0_3, e.DiskEvent.Phy);

                        // The template's {0} receives the disk-type text and {1} receives the
                        // location text built above.
                        return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(e.EventType, platformString), eventType, PortSource);

                    }
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P2:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P3:
                    {
                        // Uses the same disk-type selection as the first group, including the
                        // I_3_0_6 fallback.
                        string eventType = L10N.IAStorIcon.I_3_0_6;
                        if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SATA)
                            eventType = L10N.IAStorIcon.I_3_0_8;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SAS)
                            eventType = L10N.IAStorIcon.I_3_0_7;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_NVME)
                            eventType = L10N.IAStorIcon.I_4_3_0;
                        else if (e.DiskEvent.Type == DiskType.C_STORAHCI_DISK_TYPE_SCSI)
                            eventType = L10N.IAStorIcon.I_5_0_0;

                        // The usage text also falls back to I_3_0_6 when the usage is not common,
                        // cache or data.
                        string diskUsage = L10N.IAStorIcon.I_3_0_6;
                        if (e.DiskEvent.Usage == DiskUsage.C_STORAHCI_DISK_USAGE_COMMON)
                            diskUsage = L10N.IAStorIcon.I_3_0_10;
                        else if (e.DiskEvent.Usage == DiskUsage.C_STORAHCI_DISK_USAGE_CACHE)
                            diskUsage = L10N.IAStorIcon.I_3_0_12;
                        else if (e.DiskEvent.Usage == DiskUsage.C_STORAHCI_DISK_USAGE_DATA)
                            diskUsage = L10N.IAStorIcon.I_3_0_11;

                        // Here {1} carries the disk usage rather than a port location, so the P2
                        // and P3 templates must expect usage in that position.
                        return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(e.EventType, platformString), eventType, diskUsage);

                    }
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_NORMALDRIVE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_CACHEDRIVE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_BYPASSDRIVE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_FAULTTOLERANCE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_PASSTHRU:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_DEGRADE_MODE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_RECOVERY_MODE:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKCONSISTENCY:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKINCONSISTENCY:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_BOOT_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_READ_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_WRITE_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_RW_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKON:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKOFF:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_SNAPSHOTEXIST:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_GOODSNAPSHOT:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_BADSNAPSHOT:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_UNKNOWNSNAPSHOT:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FIXING_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FIXING_SNAPSHOT:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FAULTTOLERANCE_FIXING_VOLUME:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FAULTTOLERANCE_FIXING_SNAPSHOT:
                    {
                        // Volume events supply only the volume name, as {0}; DiskEvent is not read
                        // for them.
                        return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(e.EventType, platformString), e.VolumeEvent.VolumeName);
                    }                    
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_START:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_PROGRESS:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_OFF:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_ON:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_ABORT:
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_COMPLETE:
                    {
                        // Migration templates are formatted with no arguments. string.Format still
                        // parses them, so a template that contains a placeholder throws, and
                        // doubled braces are reduced to single ones.
                        return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(e.EventType, platformString));
                    }
                // Types that are not listed above fall back to platformString here even when
                // GetStorageEventStringFromType has a template for them. This includes the error,
                // HDD cache, tiering and disk error types.
                default:
                    return platformString;
            }
            
        }


        /// <summary>
        /// For a null event this returns a BalloonInfo whose Title and Description are null and
        /// whose Severity keeps its default value, so callers always receive an object.
        /// </summary>
        public static BalloonInfo GetBalloonInfo(MessageEventArgs e, string platformString)
        {
            BalloonInfo balloonInfo = new BalloonInfo();
            if (e != null)
            {
                balloonInfo.Description = GetBalloonEvent(e, platformString);
                // The title comes from the SystemEvent's EventTitle, looked up in the same table
                // as the storage types and formatted with no arguments. An unknown title becomes
                // platformString.
                balloonInfo.Title = string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(e.SystemEvent.EventTitle, platformString));
                balloonInfo.Severity = e.Severity;
            }
            return balloonInfo;
        }

        /// <summary>
        /// Builds the balloon shown at logon from the overall system state. e and e.SystemEvent
        /// must be non-null, because neither is checked. Any state other than the five handled here
        /// returns null, so callers must handle a null result.
        /// </summary>
        public static BalloonInfo GetLogOnBalloonInfo(MessageEventArgs e, string platformString)
        {
            BalloonInfo balloonInfo = new BalloonInfo();
            balloonInfo.Title = L10N.IAStorIcon.I_3_0_16;

            // The title is fixed before the state is checked, and it is discarded if the state
            // turns out to be unhandled.
            if (e.SystemEvent.SystemState == SystemStateType.C_RST_STATE_TYPE_ERROR)
            {
                balloonInfo.Severity = EventSeverity.Error;
                // Error and Warning use the same resources that GetStorageEventStringFromType
                // returns for POWERDOWNDEVICES_ERROR (I_1_0_44) and LOGDRIVE_ERROR (I_1_0_43), so
                // editing those resources changes both balloons.
                balloonInfo.Description = L10N.IAStorIcon.I_1_0_44;
            }
            else if (e.SystemEvent.SystemState == SystemStateType.C_RST_STATE_TYPE_WARN)
            {
                balloonInfo.Severity = EventSeverity.Warning;
                balloonInfo.Description = L10N.IAStorIcon.I_1_0_43;
            }
            else if (e.SystemEvent.SystemState == SystemStateType.C_RST_STATE_TYPE_INFO)
            {
                balloonInfo.Severity = EventSeverity.Information;
                // Only the information state shows the system event's own description, formatted
                // with its arguments.
                balloonInfo.Description = GetSystemEventStringFromType(e.SystemEvent, platformString);
            }
            else if (e.SystemEvent.SystemState == SystemStateType.C_RST_STATE_TYPE_DRIVER_EXPIRED)
            {
                balloonInfo.Severity = EventSeverity.Information;
                // RemainingDays fills {0} of I_5_2_0, and the balloon is shown at Information
                // severity rather than Warning.
                balloonInfo.Description = string.Format(CultureInfo.CurrentCulture, L10N.IAStorIcon.I_5_2_0, e.SystemEvent.RemainingDays);
            }
            else if (e.SystemEvent.SystemState == SystemStateType.C_RST_STATE_TYPE_DRIVER_PRERELEASE)
            {
                balloonInfo.Severity = EventSeverity.Warning;
                // The prerelease text is run through string.Format with no arguments, so it must
                // not contain placeholders.
                balloonInfo.Description = string.Format(CultureInfo.CurrentCulture, L10N.IAStorIcon.I_5_2_1);
             }
            else
            {
                return null;
            }

            return balloonInfo;
        }

        /// <summary>
        /// Pure lookup from an event type to a localized template. It returns the template, not the
        /// final text: callers fill in the placeholders, and each caller supplies a fixed number of
        /// arguments. Any type that is not listed returns platformString.
        /// </summary>
        public static string GetStorageEventStringFromType(StorageEventType eventType, string platformString)
        {
            switch (eventType)
            {
                case StorageEventType.C_STOR_HATEEVENT_TYPE_IRRECOVERABLE_ERROR: return L10N.IAStorIcon.I_1_0_17;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_EXETENSION_ERROR: return L10N.IAStorIcon.I_1_0_18;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_INTERNAL_ERROR: return L10N.IAStorIcon.I_3_0_17;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_ECC_UNFIXABLE_ERROR: return L10N.IAStorIcon.I_1_0_3;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_POWERSAVINGFAIL: return L10N.IAStorIcon.I_1_0_4;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_IDLEREADFAIL: return L10N.IAStorIcon.I_1_0_5;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_LOGDRIVE_ERROR: return L10N.IAStorIcon.I_1_0_43;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_POWERDOWNDEVICES_ERROR: return L10N.IAStorIcon.I_1_0_44;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_P0: return L10N.IAStorIcon.I_1_0_10;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P1: return L10N.IAStorIcon.I_1_0_11;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P2: return L10N.IAStorIcon.I_1_0_12;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P3: return L10N.IAStorIcon.I_1_0_13;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_P4: return L10N.IAStorIcon.I_1_0_14;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_NEW_DEVICE: return L10N.IAStorIcon.I_1_0_15;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_NVME_P4: return L10N.IAStorIcon.I_5_0_1;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_NORMALDRIVE: return L10N.IAStorIcon.I_1_0_19;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_CACHEDRIVE: return L10N.IAStorIcon.I_1_0_34;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_BYPASSDRIVE: return L10N.IAStorIcon.I_1_0_35;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_ON_FAULTTOLERANCE: return L10N.IAStorIcon.I_1_0_36;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_DEGRADE_MODE: return L10N.IAStorIcon.I_1_0_20;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_RECOVERY_MODE: return L10N.IAStorIcon.I_1_0_21;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_BOOT_VOLUME: return L10N.IAStorIcon.I_1_0_22;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_READ_VOLUME: return L10N.IAStorIcon.I_1_0_23;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_WRITE_VOLUME: return L10N.IAStorIcon.I_1_0_24;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_RW_VOLUME: return L10N.IAStorIcon.I_1_0_25;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKON: return L10N.IAStorIcon.I_1_0_26;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKOFF: return L10N.IAStorIcon.I_1_0_27;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKCONSISTENCY: return L10N.IAStorIcon.I_1_0_28;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_LOGDISKINCONSISTENCY: return L10N.IAStorIcon.I_1_0_29;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_SNAPSHOTEXIST: return L10N.IAStorIcon.I_1_0_30;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_GOODSNAPSHOT: return L10N.IAStorIcon.I_1_0_31;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_BADSNAPSHOT: return L10N.IAStorIcon.I_1_0_32;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_UNKNOWNSNAPSHOT: return L10N.IAStorIcon.I_1_0_33;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FIXING_VOLUME: return L10N.IAStorIcon.I_1_0_37;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FIXING_SNAPSHOT: return L10N.IAStorIcon.I_1_0_38;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FAULTTOLERANCE_FIXING_VOLUME: return L10N.IAStorIcon.I_1_0_39;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_FAULTTOLERANCE_FIXING_SNAPSHOT: return L10N.IAStorIcon.I_1_0_40;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_PASSTHRU: return L10N.IAStorIcon.I_1_0_41;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_ON_TIERING: return L10N.IAStorIcon.I_1_0_45;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_OS_ON_NODATADISK: return L10N.IAStorIcon.I_1_0_46;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_HDDCACHEENABLEFAIL: return L10N.IAStorIcon.I_1_0_47;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_HDDCACHEDISABLEFAIL: return L10N.IAStorIcon.I_1_0_48;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_HDDCACHECHECKFAIL: return L10N.IAStorIcon.I_1_0_49;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_DISK_ERROR_1: return L10N.IAStorIcon.I_1_0_6;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_DISK_ERROR_2: return L10N.IAStorIcon.I_1_0_7;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_DISK_ERROR_3: return L10N.IAStorIcon.I_1_0_8;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_DISK_ERROR_4: return L10N.IAStorIcon.I_1_0_9;

                case StorageEventType.C_STOR_HATEEVENT_TYPE_SYSTEMFAILURE: return L10N.IAStorIcon.I_1_0_2;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_VOLUME_RESPONSE_SLOW: return L10N.IAStorIcon.I_1_0_42;

                // The migration types share three resources: START and COMPLETE both map to
                // I_11_5_1, ON and OFF to I_11_5_2, and PROGRESS and ABORT to I_11_5_3.
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_START: return L10N.IAStorIcon.I_11_5_1;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_PROGRESS: return L10N.IAStorIcon.I_11_5_3;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_COMPLETE: return L10N.IAStorIcon.I_11_5_1;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_ON: return L10N.IAStorIcon.I_11_5_2;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_OFF: return L10N.IAStorIcon.I_11_5_2;
                case StorageEventType.C_STOR_HATEEVENT_TYPE_MIGRATE_ABORT: return L10N.IAStorIcon.I_11_5_3;

                default: return platformString;
            }
        }

        public static string GetSystemEventStringFromType(SystemEvent @event, string platformString)
        {
            if (@event.EventArguments != null)
                return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(@event.EventDescription, platformString),@event.EventArguments);

            return string.Format(CultureInfo.CurrentCulture, GetStorageEventStringFromType(@event.EventDescription, platformString));
        }
    }
}
