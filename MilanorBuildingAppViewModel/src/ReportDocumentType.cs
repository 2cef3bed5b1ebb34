/*
 * Plain settable holder that pairs a report type with its description text.
 */
using Milanor.Building.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public class ReportDocumentType
	{
		public ReportType ReportType { get; set; }

		public string ReportTypeDescription { get; set; }
	}
}
