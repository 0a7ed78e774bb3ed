using CommunityToolkit.Mvvm.Messaging;
using MivoRa.Client.EventMessaging.Contracts;

namespace MivoRa.Client.EventMessaging.Contracts
{
    public interface IEventMessageSender
    {
        void Send<TMessage>(TMessage message) where TMessage : class;
    }

    /// <summary>
    /// An <see cref="IRecipient{TMessage}"/>, so the messenger (and the code the MVVM toolkit
    /// generates for it) registers it like any other recipient.
    /// </summary>
    public interface IEventMessageReceiver<in TMessage> : IRecipient<TMessage> where TMessage : class;
}

namespace MivoRa.Client.EventMessaging
{
    public class EventMessageSender : IEventMessageSender
    {
        private readonly IMessenger _messenger;

        public EventMessageSender(IMessenger messenger)
        {
            _messenger = messenger;
        }

        public void Send<TMessage>(TMessage message) where TMessage : class => _messenger.Send(message);
    }
}
