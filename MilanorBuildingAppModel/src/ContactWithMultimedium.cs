using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.Model
{
    /// <summary>
    /// A contact row of a building's contact list: its photo and its functions there.
    /// </summary>
    public class ContactWithMultimedium : Contact
    {
        public int? MultimediumId { get; set; }

        public string MultimediumPath { get; set; }

        public string Functions { get; set; }
    }
}
