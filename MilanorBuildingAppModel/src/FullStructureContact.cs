/*
 * Pairs a contact with its structure contact record in one object.
 */
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    public class FullStructureContact
    {
        public Contact Contact { get; set; }
        public StructureContact StructureContact { get; set; }
    }
}
