/*
 * Grades an update as none, minor, major or unknown.
 */
namespace Milanor.Building.Common.Service {
	public enum UpdateType {
		None,
		Minor,
		Major,
		Unknown
	}
}
