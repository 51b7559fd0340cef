// Stand-in for the instrument core's product naming and *IDN? helpers (Agilent.SA.Utils.ProductNames, CustomIdentificationHelper).
namespace Agilent.SA.Utils
{
    using System;

    public static class ProductNames
    {
        public const string CompanyName = "Keysight Technologies";
    }

    // *IDN? answers "company,model,serial,firmware": the model is this assembly's name, the serial the
    // machine name and the firmware this assembly's version.
    public static class CustomIdentificationHelper
    {
        public static string FactoryIdn
        {
            get { return BuildIdn(ProductNames.CompanyName); }
        }

        public static string AgilentIdn
        {
            get { return BuildIdn("Agilent Technologies"); }
        }

        private static string BuildIdn(string company)
        {
            var assembly = typeof(CustomIdentificationHelper).Assembly.GetName();
            return string.Join(",", company, assembly.Name, Environment.MachineName, assembly.Version.ToString());
        }
    }
}
