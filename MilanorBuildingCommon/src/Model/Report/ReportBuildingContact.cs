/*
 * Holds one building contact for reports: full name, functions, phone and email.
 */
using System.Collections.Generic;

namespace Milanor.Building.Common.Model.Report;

public class ReportBuildingContact
{
    public string FullName { get; set; }
    public IEnumerable<string> Functions { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
}
