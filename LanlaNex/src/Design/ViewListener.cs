/*
 * Sets up the dependency container when constructed. It registers the encryption service, the
 * key-fetching service and the view model in the shared default SimpleIoc instance, and points the
 * common service locator at that instance. MainViewModel then resolves the view model from that
 * container.
 */
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight;
using LanlaNex.ServiceInterface;
using LanlaNex.ServiceImplementation;
using CommonServiceLocator;

namespace LanlaNex.Design
{
    public class ViewListener
    {
        public ViewListener()
        {
            // Use SimpleIoc as the IoCProvider
            ServiceLocator.SetLocatorProvider(() => new SimpleIocServiceLocator(SimpleIoc.Default));
            SimpleIoc.Default.Register<IDataEncrypt, DataEncryptService>();
            SimpleIoc.Default.Register<IRsaKey, RsaKeyService>();
            SimpleIoc.Default.Register<ViewModel>();
        }

        /// <summary>
        /// Gets the main view model.
        /// </summary>
        public ViewModel MainViewModel
        {
            get
            {
                // Without a key, SimpleIoc returns one cached instance, so repeated reads share
                // the same view model.
                return SimpleIoc.Default.GetInstance<ViewModel>();
            }
        }
    }
}
