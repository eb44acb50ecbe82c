/*
 * Holds the product list provider for PluginController; Init passes whichever Provider is set at
 * that moment, a ProductListProvider by default, so a replacement must be assigned before Init.
 */
using Lib.AppLog;
using Truck.Configuration.IPlugin;

namespace Truck.Unity.Configuration.Lib
{
    public class ProductListProviderUnity
    {
        public static ProductListProviderUnity Instacne = new ProductListProviderUnity();
        private IProductListProvider _provider;

        public ProductListProviderUnity()
        {
            Provider = new ProductListProvider();
        }

        public IProductListProvider Provider
        {
            get { return _provider; }
            set { _provider = value; }
        }
        public void Init()
        {
            Host.PluginController.Instance.Init(Provider);
        }

    }
}
