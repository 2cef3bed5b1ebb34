/*
 * View-model for a single unit. Its state lives in protected virtual properties whose setters go
 * through SetValue, so each real change raises changing and changed notifications. The interfaces
 * expose that state read-only through explicit implementations, so callers see it only through an
 * IUnit or other interface reference. The context-setter methods receive lists of addresses,
 * inspections, contacts, buildings and checklists but do nothing in this class. Subclasses
 * override them to derive their own values.
 */
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Models.API;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel.Models
{
	public class Unit : BaseNotifyPropertyChanged,
		IUnit,
		ISearchable,
		IAddressContextualizable,
		IInspectionsContextualizable,
		IContactsContextualizable,
		IBuildingContextualizable,
		ITemplateChecklistContextualizable
	{
		// API
		private int                   _structureId;
		private string                _name;
		private Address               _addressInfo;
		private Inspection            _lastCreatedInspection;

		// Derived
		private ObservableCollection<Inspection> _inspections = new ObservableCollection<Inspection>();
		private Contact               _lastCreatedInspectionAuthor;
		private string                _lastCreatedInspectionTemplateLabel;
		private int                   _rootStructureId;
		private BuildingSummary       _parentBuilding;
		
		protected virtual int StructureId
		{
			get => _structureId;
			set => this.SetValue(ref _structureId, value);
		}

		protected virtual string Name
		{
			get => _name;
			set => this.SetValue(ref _name, value);
		}

		protected virtual Address AddressInfo
		{
			get => _addressInfo;
			set => this.SetValue(ref _addressInfo, value);
		}

		/// <summary>
		/// SetValue compares collection instances, so assigning a different collection notifies,
		/// while adding or removing items raises only the collection's own events. The field starts
		/// as an empty collection, so it is not null until a setter assigns null.
		/// </summary>
		protected virtual ObservableCollection<Inspection> Inspections
		{
			get => _inspections;
			set => this.SetValue(ref _inspections, value);
		}

		protected virtual Inspection LastCreatedInspection
		{
			get => _lastCreatedInspection;
			set => this.SetValue(ref _lastCreatedInspection, value);
		}

		protected virtual Contact LastCreatedInspectionAuthor
		{
			get => _lastCreatedInspectionAuthor;
			set => this.SetValue(ref _lastCreatedInspectionAuthor, value);
		}

		protected virtual string LastCreatedInspectionTemplateLabel
		{
			get => _lastCreatedInspectionTemplateLabel;
			set => this.SetValue(ref _lastCreatedInspectionTemplateLabel, value);
		}

		protected virtual int RootStructureId
		{
			get => _rootStructureId;
			set => this.SetValue(ref _rootStructureId, value);
		}

		protected virtual BuildingSummary ParentBuilding
		{
			get => _parentBuilding;
			set => this.SetValue(ref _parentBuilding, value);
		}

		/// <summary>
		/// An auto-property outside SetValue, so changing it raises no notification.
		/// </summary>
		protected virtual string SearchString { get; set; }

		/// <summary>
		/// Empty in this class. An override decides what the supplied list means for the unit.
		/// </summary>
		protected virtual void SetAddressContext(List<Address> context)
		{
			return;
		}

		protected virtual void SetOwnedInspectionsContext(List<Inspection> context)
		{
			return;
		}

		protected virtual void SetContactsContext(List<Contact> context)
		{
			return;
		}

		protected virtual void SetBuildingContext(List<BuildingSummary> context)
		{
			return;
		}

		protected virtual void SetTemplateChecklistsContext(List<ChecklistNode> context)
		{
			return;
		}

		#region Explicit Interface Implementation

		/// <summary>
		/// Each explicit member forwards to the protected property, so the interfaces report
		/// whatever a subclass override of that property returns.
		/// </summary>
		int IUnit.StructureId => this.StructureId;
		string IUnit.Name => this.Name;
		Address IUnit.AdressInfo => this.AddressInfo;
		Inspection IUnit.LastCreatedInspection => this.LastCreatedInspection;

		string ISearchable.SearchString => SearchString;

		void IAddressContextualizable.SetAddressContext(List<Address> context) => this.SetAddressContext(context);

		// Derived
		Contact IUnit.LastCreatedInspectionAuthor => this.LastCreatedInspectionAuthor;
		int IUnit.RootStructureId => RootStructureId;
		BuildingSummary IUnit.ParentBuilding => ParentBuilding;

		ObservableCollection<Inspection> IUnit.Inspections => Inspections;
		void IInspectionsContextualizable.SetOwnedInspectionsContext(List<Inspection> context) { SetOwnedInspectionsContext(context); }

		void IContactsContextualizable.SetContactsContext(List<Contact> context) => SetContactsContext(context);

		string IUnit.LastCreatedInspectionTemplateLabel => LastCreatedInspectionTemplateLabel;

		void IBuildingContextualizable.SetBuildingContext(List<BuildingSummary> context) => SetBuildingContext(context);

		void ITemplateChecklistContextualizable.SetTemplateChecklistsContext(List<ChecklistNode> context) => SetTemplateChecklistsContext(context);
		#endregion
	}
}
