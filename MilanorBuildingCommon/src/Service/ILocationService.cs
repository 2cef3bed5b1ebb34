/*
 * Exposes CurrentLocation, plus calls to initialize when needed and to start location updates.
 */
using Milanor.Building.Common.Model;

namespace Milanor.Building.Common.Service {
	public interface ILocationService {
		void InitializeIfNeeded();
		void StartUpdatingLocation();
		Location CurrentLocation { get; }
	}
}
