namespace MivoRa.Client.Logic.Services;

// Registered by ServicesLogicModule; nothing calls them yet.

public class ProcessCommunicationStarter;

public class UpdateServiceCaller;

public class ServiceManager;

public class ClientControllerListener;
