using System.Net.NetworkInformation;
using Autofac;
using MivoRa.OperatingSystems.Network.Contracts;

namespace MivoRa.OperatingSystems.Network.Contracts
{
    /// <summary>
    /// Subscribers are called on a background thread, not their own.
    /// </summary>
    public interface ISystemNetworkInterfaces
    {
        /// <summary>
        /// Raised when an address of any network interface changes.
        /// </summary>
        event NetworkAddressChangedEventHandler? NetworkAddressChanged;
    }
}

namespace MivoRa.OperatingSystems.Network
{
    public class SystemNetworkInterfaces : ISystemNetworkInterfaces
    {
        public event NetworkAddressChangedEventHandler? NetworkAddressChanged
        {
            // The static event holds each handler until it is removed, so a subscriber must
            // unsubscribe to be collected.
            add => NetworkChange.NetworkAddressChanged += value;
            remove => NetworkChange.NetworkAddressChanged -= value;
        }
    }
}

namespace MivoRa.OperatingSystems.Network.Installers
{
    public class NetworkModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One instance per container. It keeps no state of its own.
            builder.RegisterType<SystemNetworkInterfaces>().As<ISystemNetworkInterfaces>().SingleInstance();
        }
    }
}
