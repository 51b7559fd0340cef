/*
 * Keeps each application and measurement pair's user menu as XML under one SystemUserMenu root,
 * with a dictionary indexing the same elements by an "application:measurement" key. StoreUserMenu
 * and RestoreUserMenu move menus between the active measurement's UserMenuManager and that tree.
 * Save and Recall write and read the tree as UserMenu.xml in the user's Personal folder. Recall
 * replaces both the root and the index, which must stay in step.
 */
namespace Xsa.Presentation.Host
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Keysight.XFramework.Presentation;
    using Keysight.XFramework.Presentation.Infrastructure;

    public class UserMenuController
    {
        private XElement _data;
        private Dictionary<string, XElement> _dataDictionary;

        public UserMenuController()
        {
            _data = new XElement("SystemUserMenu");
            _dataDictionary = new Dictionary<string,XElement>();
        }

        public void StoreUserMenu(ModeViewModel mode)
        {
            //store the menu for this mode/measurement
            string appName = (mode as ModeViewModelBaseEx).ApplicationInfo.Name;
            string measName = (mode.ActiveMeasurement as MeasurementViewModelBaseEx).Measurement.MeasurementInfo.Name;
            // Example: application A with measurement M gives the key "A:M", which also becomes
            // the element's measurement attribute.
            string fullName = appName + ":" + measName;
            XElement measData;
            if (!_dataDictionary.TryGetValue(fullName, out measData))
            {
                measData = new XElement("MeasurementData", new XAttribute("measurement", fullName));
                _data.Add(measData);
                _dataDictionary.Add(fullName, measData);
            }
            else
            {
                // Clearing the children keeps the element, which is already linked from _data and
                // the dictionary, and drops the previous menu.
                measData.RemoveNodes();
            }

            UserMenuManager manager = mode.ActiveMeasurement.ServiceContext.Get<UserMenuManager>();
            measData.Add(manager.Serialize(mode.ActiveMeasurement.ViewLocator));
        }

        public void RestoreUserMenu(ModeViewModel mode)
        {
            //restore the menu for this mode/measurement
            string appName = (mode as ModeViewModelBaseEx).ApplicationInfo.Name;
            string measName = (mode.ActiveMeasurement as MeasurementViewModelBaseEx).Measurement.MeasurementInfo.Name;
            string fullName = appName + ":" + measName;
            try
            {
                XElement measData;
                if (!_dataDictionary.TryGetValue(fullName, out measData))
                {
                    return;
                }

                //load the recorded menu for this mode
                UserMenuManager manager = mode.ActiveMeasurement.ServiceContext.Get<UserMenuManager>();
                // Only the first child element is read, which is the one StoreUserMenu adds. An
                // element with no children makes First throw, and the empty catch swallows that
                // and any other failure.
                manager.Deserialize(measData.Elements().First(), true, mode.ActiveMeasurement.ViewLocator);
            }
            catch { }
        }

        public void Save()
        {
            string absoluteFilePath = System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "UserMenu.xml");

            XDocument document = new XDocument();
            document.Add(_data);
            document.Save(absoluteFilePath);
        }

        public void Recall()
        {
            try
            {
                string absoluteFilePath = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.Personal), "UserMenu.xml");

                // A missing or unreadable file throws before _data changes, so the in-memory menus
                // stay. A duplicate or missing measurement attribute throws after _data has been
                // replaced and the index cleared.
                XDocument document = XDocument.Load(absoluteFilePath);
                _data = document.Root;
                _dataDictionary.Clear();

                foreach (XElement measData in _data.Elements())
                {
                    string measName = measData.Attribute("measurement").Value;
                    _dataDictionary.Add(measName, measData);
                }
            }
            catch { }
        }
    }
}
