/*
 * Helpers for a Windows Installer custom action that brands devices. They log which device a
 * branding entry matches, flatten branding entries into numbered CustomActionData keys and read
 * them back as a hardware-ID-to-description dictionary, open table views, convert between hardware
 * IDs and underscore-only keys, and split lists by a predicate. ToCustomActionData and
 * ToDescriptionDictionary are a pair: the second reads back only the pairs the first writes under
 * a shared index.
 */
using System;
using System.Collections.Generic;
using Intel.Deployment.Branding;
using Intel.Tools.DeviceManager;
using Microsoft.Deployment.WindowsInstaller;
using System.Text.RegularExpressions;

namespace Intel
{
	static class Extensions
	{
        /// <summary>
        /// Prefixes that get an index appended, so entry 0 is stored as HardwareID0 and
        /// DeviceDescription0.
        /// </summary>
        const string HardwareIDToken = "HardwareID";
        const string DeviceDescriptionToken = "DeviceDescription";

        /// <summary>
        /// Logs the branding information.
        /// </summary>
        /// <param name="db">The db.</param>
        /// <param name="deviceList">The device list.</param>
        public static void LogBrandingInfo(this DeviceBranding db, DeviceList deviceList)
        {
            Device device = db.GetDeviceMatch(deviceList);

            if (device != null)
            {
                Log.WriteLine("Preparing to brand device: '{0}'", device.Description);
                Log.WriteLine("   ==> " + db.HardwareDescriptionString);
            }
            else
            {
                // When no device matches, this throws instead of returning, so the caller's
                // branding step stops here.
                throw new Exception("The device could not be found: " + db.HardwareDescriptionString);
            }
        }

        /// <summary>
        /// Converts to <see cref="CustomActionData"/>.
        /// </summary>
        /// <param name="dbList">The DB list.</param>
        /// <returns></returns>
        public static CustomActionData ToCustomActionData(this List<DeviceBranding> dbList)
        {
            DeviceBranding db;
            CustomActionData customActionData = new CustomActionData();
            for (int i = 0; i < dbList.Count; i++)
            {
                db = dbList[i];

                // The Add below is called by its class name because an instance Add on
                // CustomActionData would be chosen over the extension and skip logging. The third
                // entry becomes HardwareID2 and DeviceDescription2.
                Extensions.Add(customActionData, HardwareIDToken + i, db.HardwareID);
                Extensions.Add(customActionData, DeviceDescriptionToken + i, db.Description);
            }
            return customActionData;
        }

        /// <summary>
        /// Converts to description string dictionary.
        /// </summary>
        /// <param name="customActionData">The custom action data.</param>
        /// <returns></returns>
        public static Dictionary<String, String> ToDescriptionDictionary(this CustomActionData customActionData)
        {
            int result;
            var dic = new Dictionary<string, string>();
            foreach (var kvp in customActionData)
            {
                // A key counts only if the text after the prefix parses as an integer and a
                // description with that number exists: HardwareID1 pairs with DeviceDescription1,
                // while HardwareIDx, or HardwareID3 with no DeviceDescription3, is skipped.
                if (kvp.Key.StartsWith(HardwareIDToken)
                    && Int32.TryParse(kvp.Key.Substring(HardwareIDToken.Length), out result)
                    && customActionData.ContainsKey(DeviceDescriptionToken + result))
                {
                    // The hardware ID becomes the dictionary key, so two entries with the same ID
                    // make Add throw.
                    dic.Add(kvp.Value, customActionData[DeviceDescriptionToken + result]);
                }
            }
            return dic;
        }

        /// <summary>
        /// Adds an entry to the custom action data and logs it.
        /// </summary>
        public static void Add(this CustomActionData customActionData, string key, string value)
        {
            customActionData.Add(key, value);
            Log.WriteLine("Data added: '{0}' '{1}'", key, value);
        }

        /// <summary>
        /// Opens the view.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <returns></returns>
        public static View OpenView(this Session session, string tableName)
        {
            return session.Database.OpenView(session.Database.Tables[tableName].SqlSelectString);
        }

        /// <summary>
        /// Opens the view.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns></returns>
        public static View OpenView(this Session session, string tableName, string primaryKey)
        {
            // Quote characters are removed because the key is spliced into the SQL text. A null
            // key is treated as empty.
            string safeKey = (primaryKey ?? string.Empty).Replace("\"", string.Empty).Replace("'", string.Empty);
            return session.Database.OpenView(session.Database.Tables[tableName].SqlSelectString + " WHERE `ID`=\"" + safeKey + "\"");
        }

        public static string ConvertHardwareIDToCustomActionDataKey(this string hwID)
        {
            // PCI\VEN_ABCD&DEV_1234 becomes PCI_VEN_ABCD_DEV_1234.
            return hwID.Replace("\\", "_").Replace("&", "_");
        }

        public static bool TryConvertCustomActionDataKeyToHardwareID(this string key, out string hwID)
        {
            string hex = "[0-9a-fA-F]";
            // The pattern captures a leading word, a VEN_ part and a hex DEV_ part. It isn't
            // anchored at the end, so anything after the DEV digits, such as a _SUBSYS part, is
            // left out of the result.
            string pattern = string.Format(@"(\w+)_(VEN_\w+)_(DEV_{0}+)", hex);

            if (Regex.IsMatch(key, pattern))
            {
                Match match = Regex.Match(key, pattern);
                string part1 = match.Groups[1].Value;
                string part2 = match.Groups[2].Value;
                string part3 = match.Groups[3].Value;

                // PCI_VEN_ABCD_DEV_1234 gives PCI\VEN_ABCD&DEV_1234, which reverses
                // ConvertHardwareIDToCustomActionDataKey for IDs of this shape.
                hwID = string.Format(@"{0}\{1}&{2}", part1, part2, part3);
                return true;
            }
            else
            {
                hwID = null;
                return false;
            }
        }

        /// <summary>
        /// Each item goes to exactly one of two new lists, in source order, and the predicate runs
        /// once per item.
        /// </summary>
        public static void Split<T>(this List<T> list, Func<T, bool> expression, out List<T> trueList, out List<T> falseList)
        {
            trueList = new List<T>();
            falseList = new List<T>();

            foreach (T item in list)
            {
                if (expression(item))
                {
                    trueList.Add(item);
                }
                else
                {
                    falseList.Add(item);
                }
            }
        }
    }
}
