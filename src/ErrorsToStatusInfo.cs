/*
 * Turns the instrument's error-queue entries (ShowErrorsItem) into StatusInfo rows for the status
 * UI. Both public converters walk the list from its last element to its first. Both split each
 * entry's Time into Date and Time and map its severity to a StatusType in the same way.
 * ShowErrorsHistoryList merges consecutive entries whose Id is not positive and share a message
 * into one row with a repeat count, and sends every row through AddItemToHistory.
 * ShowErrorItemToStatusInfo makes one row per entry and shortens the message with
 * RemoveDetectedCleared or RemoveDescription.
 */
using System;
using System.Collections.Generic;

using Agilent.SA.InstInterfaces;
using Keysight.XFramework.Controls;

namespace Xsa.Presentation.Host
    {
    class ErrorsToStatusInfo
        {
        /// <summary>
        /// In order of most recent message;
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static List<StatusInfo> ShowErrorsHistoryList(List<ShowErrorsItem> items)
            {
            // A null input list gives a null result, not an empty list, so callers must check for
            // null.
            List<StatusInfo> statusInfoItems = null;
            if (items == null)
                {
                return statusInfoItems;
                }

            string firstMsg = "";
            // The state from here down to unKnownIdIsLegit tracks one open group of unknown-Id
            // messages: its first item, its message text and how many consecutive entries matched
            // it.
            int rptCount = 1;
            MessageOrStatusItem item;
            MessageOrStatusItem firstItem = null;
            string firstMsgTime = "";
            int id = -1;
            ShowErrorsItem itm;
            bool unKnownIdIsLegit = false;
            statusInfoItems = new List<StatusInfo>();

            // Worked trace, visiting entries from the last to the first: unknown "A", unknown "A",
            // unknown "B", Id 5. The second "A" raises rptCount to 2. "B" flushes the A row with
            // Repeats "2" and opens a B group. Id 5 flushes B with Repeats "" and then adds its
            // own row.
            for (int i = items.Count - 1; i >= 0; i--)
                {
                itm = items[i];
                if (itm == null)
                    {
                    continue;
                    }
                item = itm.Item;
                if (item == null)
                    {
                    continue;
                    }
                try //for the "UNKNOWN" firstMsg where the Id is empty or some other unknown value we need to put it inline with the proper timestamps in the list.
                    {
                    // An Id that Convert cannot parse throws, and the entry is added as its own
                    // row with its own RptCount. This does not close an open unknown-Id group, so
                    // that group is added after this row.
                    id = Convert.ToInt32(item.Id);
                    }
                catch
                    {
                    AddItemToHistory(item, itm.RptCount, item.Time, statusInfoItems);
                    continue;
                    }

                if (id > 0) //standard errors/status/events  with unique and valid Ids.
                    {
                    // A valid Id ends any open unknown-Id group. The group is flushed first so it
                    // keeps its place ahead of this entry.
                    if (unKnownIdIsLegit) //similar to below but can happen when there are 1 or more "UNKNOWN" errors followed by a standard error/status
                        {
                        AddItemToHistory(firstItem, rptCount, firstMsgTime, statusInfoItems);
                        rptCount = 1;
                        firstMsg = "";
                        firstItem = null;
                        }
                    unKnownIdIsLegit = false;
                    AddItemToHistory(item, itm.RptCount, item.Time, statusInfoItems);
                    }
                else //id <= 0 which means it is the generic "unknown" system error.
                    {
                    // The first unknown-Id entry only opens a group; it is added later, when a
                    // different message or a valid Id arrives, or after the loop.
                    if (firstMsg == "") //when first item add it to the history after
                        {
                        firstItem = item;
                        firstMsg = item.Message;
                        unKnownIdIsLegit = true;
                        continue;
                        }
                    // Only an identical message continues the group. Any other text flushes the
                    // finished group and starts a new one with this entry.
                    if (unKnownIdIsLegit && firstMsg == item.Message)
                        {
                        rptCount++;
                        }
                    else
                        {
                        AddItemToHistory(firstItem, rptCount, firstItem.Time, statusInfoItems);
                        rptCount = 1;
                        firstItem = item;
                        firstMsg = item.Message;
                        unKnownIdIsLegit = true;
                        }
                    }
                }

            // Flushes the group that is still open when the list ends. firstItem is null here when
            // the last visited entry had a valid Id.
            if (firstItem != null)  //there is the generic "unknown" system error.
                {
                AddItemToHistory(firstItem, rptCount, firstMsgTime, statusInfoItems);
                }
            return statusInfoItems;
            }

        /// <summary>
        /// Builds one StatusInfo row. The date and time come from item.Time itself, not from the
        /// itemTime argument.
        /// </summary>
        private static void AddItemToHistory(MessageOrStatusItem item, int itemRptCount, string itemTime, List<StatusInfo> historyItems)
            {
            if (item == null)
                {
                return;
                }
            string rpts;
            // A count below 2 leaves Repeats empty, so a single occurrence shows no repeat number.
            if (itemRptCount >= 2)
                {
                rpts = itemRptCount.ToString();
                }
            else
                {
                itemTime = item.Time;
                rpts = "";
                }

            int id = 0;
            try
                {
                // An Id that cannot be parsed becomes 0 in the row instead of failing the
                // conversion.
                id = Convert.ToInt32(item.Id);
                }
            catch { }
            StatusInfo info = new StatusInfo()
            {
                ID = id.ToString(),
                Message = item.Message,
                Repeats = rpts
            };

            // Time must contain at least one space, or the read of the second segment throws. For
            // example, a date, a clock time and an AM/PM marker give Date = first part and Time =
            // second part + " " + marker.
            string[] dateTimeSegments = item.Time.Split(new char[] { ' ' });
            info.Date = dateTimeSegments[0];
            info.Time = dateTimeSegments[1];
            if (dateTimeSegments.Length == 3)  // currently time w/ AM / PM ( legacy DictionaryInfo k.time.tod )
                {
                info.Time += " " + dateTimeSegments[2];
                }

            switch (item.Severity)
                {
                // ERROR becomes Error. A message containing CLEARED but not DETECTED becomes
                // Error_Cleared, because DETECTED is tested first.
                case Agilent.SA.Types.StatusEntryType.ERROR:
                    info.Type = StatusType.Error;
                    if (item.Message.Contains("DETECTED"))
                        {
                        info.Type = StatusType.Error;
                        }
                    else if (item.Message.Contains("CLEARED"))
                        {
                        info.Type = StatusType.Error_Cleared;
                        }

                    break;
                case Agilent.SA.Types.StatusEntryType.EVENT:
                    info.Type = StatusType.Info;
                    break;
                // STATUS becomes Warning, and also uses Error_Cleared when CLEARED appears without
                // DETECTED. A severity not listed here leaves Type at its default.
                case Agilent.SA.Types.StatusEntryType.STATUS:
                    info.Type = StatusType.Warning;
                    if (item.Message.Contains("DETECTED"))
                        {
                        info.Type = StatusType.Warning;
                        }
                    else if (item.Message.Contains("CLEARED"))
                        {
                        info.Type = StatusType.Error_Cleared;
                        }

                    break;
                }
            historyItems.Add(info);
            }

        /// <summary>
        /// By default DETECTED/CLEARED suffixes are stripped and Repeats is set even for a count of
        /// 1. Passing false keeps the suffix and cuts only the long description after the last
        /// semicolon.
        /// </summary>
        public static List<StatusInfo> ShowErrorItemToStatusInfo(List<ShowErrorsItem> items, bool removeClearDetected = true, bool setRptCount = true)
            {
            List<StatusInfo> statusInfoItems = null;
            if (items == null)
                {
                return statusInfoItems;
                }

            statusInfoItems = new List<StatusInfo>();
            for (int i = items.Count - 1; i >= 0; i--)
                {
                ShowErrorsItem itm = items[i];

                // Entries and their Item are used without null checks, and Id must parse as an
                // integer; there is no catch here.
                int id = Convert.ToInt32(itm.Item.Id);
                string shortDescription;
                if (removeClearDetected)
                    {
                    shortDescription = RemoveDetectedCleared(itm.Item.Message);
                    // For SCPI errors, DETECTED and CLEARED are relevant
                    // Only remove them when we don't want them
                    }
                else
                    {
                    shortDescription = RemoveDescription(itm.Item.Message);
                    }
                StatusInfo info = new StatusInfo()
                {
                    ID = id.ToString(),
                    Message = shortDescription,
                };

                string[] dateTimeSegments = itm.Item.Time.Split(new char[] { ' ' });
                info.Date = dateTimeSegments[0];
                info.Time = dateTimeSegments[1];
                if (dateTimeSegments.Length == 3)  // currently time w/ AM / PM ( legacy DictionaryInfo k.time.tod )
                    {
                    info.Time += " " + dateTimeSegments[2];
                    }

                switch (itm.Item.Severity)
                    {
                    case Agilent.SA.Types.StatusEntryType.ERROR:
                        info.Type = StatusType.Error;
                        if (itm.Item.Message.Contains("DETECTED"))
                            {
                            info.Type = StatusType.Error;
                            }
                        else if (itm.Item.Message.Contains("CLEARED"))
                            {
                            info.Type = StatusType.Error_Cleared;
                            }

                        break;
                    case Agilent.SA.Types.StatusEntryType.EVENT:
                        info.Type = StatusType.Info;
                        break;
                    case Agilent.SA.Types.StatusEntryType.STATUS:
                        info.Type = StatusType.Warning;
                        if (itm.Item.Message.Contains("DETECTED"))
                            {
                            info.Type = StatusType.Warning;
                            }
                        else if (itm.Item.Message.Contains("CLEARED"))
                            {
                            info.Type = StatusType.Error_Cleared;
                            }

                        break;
                    }

                if (setRptCount)
                    {
                    info.Repeats = itm.RptCount.ToString();
                    }
                statusInfoItems.Add(info);
                }

            return statusInfoItems;
            }
        /// <summary>
        /// Example with the format below: "Error 253 - Short text -DETECTED;long" searches backward
        /// from the semicolon to the dash before DETECTED and gives "Error 253 - Short text".
        /// </summary>
        public static string RemoveDetectedCleared(string msg)
            {
            string retMsg;
            // New format:  Error 253 - <short description> -DETECTED;<long description>
            int index = msg.IndexOf("-");    // find first dash
            if (index != -1)
                {
                int indexEnd = msg.IndexOf(";"); // find first semicolon
                if (indexEnd != -1)              // remove -DETECTED and <long description>
                    {
                    retMsg = msg.Substring(0, msg.LastIndexOf("-", indexEnd)).Trim();
                    }
                else
                    {      // might have been truncated.
                    // With no semicolon the last dash in the whole message is the cut point. So
                    // "Error 253 - Short" with one dash is cut to "Error 253".
                    retMsg = msg.Substring(0, msg.LastIndexOf("-")).Trim();
                    }
                }
            else
                {
                retMsg = msg;
                }
            return retMsg;
            }
        public static string RemoveDescription(string msg)
            {
            string retMsg;
            if (msg.IndexOf(";") != -1)
                {
                // Cuts at the last semicolon, so "A;B;C" becomes "A;B".
                retMsg = msg.Substring(0, msg.LastIndexOf(";")).Trim();
                }
            else
                {
                retMsg = msg;
                }

            return retMsg;
            }
        }
    }
