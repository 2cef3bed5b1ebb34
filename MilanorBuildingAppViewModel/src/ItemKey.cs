/*
 * A plain holder for one settable string Label, with no behavior or validation of its own.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
    public class ItemKey
    {
        public string Label { get; set; }
    }
}
