// Stand-in for the resource managers behind the instrument core's resource catalogs (SAResources).
namespace SAResources
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;

    // A resource manager that answers from an in-memory table of texts; unknown names give null,
    // as a real resource manager does.
    public class CatalogResourceManager : ResourceManager
    {
        private readonly IDictionary<string, string> texts;

        public CatalogResourceManager(IDictionary<string, string> texts)
        {
            this.texts = texts;
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }

        public override string GetString(string name, CultureInfo culture)
        {
            string text;
            return texts.TryGetValue(name, out text) ? text : null;
        }
    }
}
