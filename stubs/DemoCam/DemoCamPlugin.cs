// Stand-in for a device's configuration plug-in: the real plug-ins are made by others and served by
// each device over FTP. It keeps a few first-level parameters, reports whether they differ from their
// defaults through ConfigurationChanged, and asks the host's provider for the devices of its product type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Truck.Configuration.IPlugin;

namespace DemoCam
{
    public class DemoCamPlugin : IConfigurationPlugin
    {
        public const string ProductType = "DemoCam";
        private static readonly Dictionary<string, string> _defaults = new Dictionary<string, string>
        {
            { "Resolution", "1920x1080" },
            { "Brightness", "50" }
        };
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>(_defaults);
        private IProductListProvider _provider;

        public event EventHandler ConfigurationChanged;

        public void SetProductListProvider(IProductListProvider provider)
        {
            _provider = provider;
        }

        public string GetFirstLevelParameterValuesFile()
        {
            return new XElement("FirstLevel", _values.Select(item =>
                new XElement("Parameter", new XAttribute("Name", item.Key), new XAttribute("Value", item.Value)))).ToString();
        }

        /// <summary>
        /// Sets a parameter and raises ConfigurationChanged with whether any parameter now differs from its default.
        /// </summary>
        public void SetParameter(string name, string value)
        {
            _values[name] = value;
            bool modified = _values.Any(item => !_defaults.ContainsKey(item.Key) || _defaults[item.Key] != item.Value);
            var handler = ConfigurationChanged;
            if (handler != null)
                handler(modified, EventArgs.Empty);
        }

        /// <summary>
        /// The devices that hold this plug-in's product type, as the host's provider lists them.
        /// </summary>
        public IList<ProductDescriptor> GetPeers()
        {
            return _provider.GetProductsOfType(ProductType);
        }
    }
}
