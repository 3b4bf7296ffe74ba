using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace LanlaNex.Design
{
    /// <summary>
    /// CommonServiceLocator 2.0.5 face of SimpleIoc: the .NET Standard build of MVVM Light does not
    /// implement IServiceLocator itself, so ViewListener hands this to SetLocatorProvider.
    /// </summary>
    public class SimpleIocServiceLocator : ServiceLocatorImplBase
    {
        private readonly SimpleIoc _ioc;

        public SimpleIocServiceLocator(SimpleIoc ioc)
        {
            _ioc = ioc;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? _ioc.GetInstance(serviceType) : _ioc.GetInstance(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _ioc.GetAllInstances(serviceType);
        }
    }
}
