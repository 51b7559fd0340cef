// Stand-in for the UI framework's user menu manager (Keysight.XFramework.Presentation.Infrastructure): the
// menus that the user builds, kept per view locator, written to and read from XML.
namespace Keysight.XFramework.Presentation.Infrastructure
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Keysight.XFramework.Common;

    public class UserMenuManager
    {
        private readonly Dictionary<string, List<XElement>> m_menus = new Dictionary<string, List<XElement>>();

        /// <summary>The menu kept for <paramref name="locator"/>, as a "UserMenu" element holding a copy of its items.</summary>
        public XElement Serialize(Locator locator)
        {
            XElement menu = new XElement("UserMenu", new XAttribute("locator", locator.ToString()));
            List<XElement> items;
            if (m_menus.TryGetValue(locator.ToString(), out items))
            {
                menu.Add(items.Select(item => new XElement(item)));
            }
            return menu;
        }

        /// <summary>
        /// Takes the items of <paramref name="menu"/> as the menu of <paramref name="locator"/>: in place of
        /// the items kept for it when <paramref name="replace"/> is set, after them otherwise.
        /// </summary>
        public void Deserialize(XElement menu, bool replace, Locator locator)
        {
            List<XElement> items;
            if (replace || !m_menus.TryGetValue(locator.ToString(), out items))
            {
                items = new List<XElement>();
                m_menus[locator.ToString()] = items;
            }
            items.AddRange(menu.Elements().Select(item => new XElement(item)));
        }
    }
}
