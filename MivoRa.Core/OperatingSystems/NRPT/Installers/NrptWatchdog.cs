namespace MivoRa.OperatingSystems.NRPT.Installers;

// Registered by NameResolutionPolicyTableModule; nothing in the program calls them.
public class NrptWatchdogScheduler;

public class NrptWatchdogStarter;
