/*
 * Describes a searchable unit with change notification: its structure and root ids, name, address,
 * inspections with the latest one's author and template label, and its parent building.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;

namespace Milanor.Building.App.ViewModel.Models.API
{
    public interface IUnit : INotifyPropertyChanged, ISearchable
    {
        int StructureId {get;}

        string Name { get; }

        Address AdressInfo { get; }

        Inspection LastCreatedInspection { get; }

        Contact LastCreatedInspectionAuthor { get; }

        string LastCreatedInspectionTemplateLabel { get; }

        ObservableCollection<Inspection> Inspections { get; }

        int RootStructureId { get; }

        BuildingSummary ParentBuilding { get; }
    }
}
