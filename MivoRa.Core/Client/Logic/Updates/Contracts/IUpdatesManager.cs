/*
 * Declares the client's update contract: checking for and applying updates, plus read-only flags
 * reporting availability, whether an update is required, and auto-update progress.
 */
using System.Threading.Tasks;

namespace MivoRa.Client.Logic.Updates.Contracts;

public interface IUpdatesManager
{
	void Initialize();
	void CheckForUpdate(bool isManualCheck);
	Task UpdateAsync(bool isToOpenOnDesktop);
	bool IsAutoUpdated { get; }
	bool IsAutoUpdateInProgress { get; }
	bool IsUpdateAvailable { get; }
	bool IsUpdateRequired { get; }
}
