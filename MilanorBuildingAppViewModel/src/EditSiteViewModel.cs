/*
 * Loads a site structure with its address, first image and child buildings. It lets the user edit
 * and validate that address, then saves the address, the site label and the building order, and
 * adds, deletes or replaces related records. InitModifySite must run first, because it sets
 * SiteStructure and Address and almost every later call reads SiteStructure.Id. Service calls run
 * on Task.Run worker threads. Most operations catch failures, pass them to HandleException with
 * the structure id, and throw what it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Translations;
using Milanor.Building.Common.Validation;
using Milanor.Common.Enums;

namespace Milanor.Building.App.ViewModel
{
	public class EditSiteViewModel : BaseViewModel
	{
		private readonly IStructureService _structureService;
		private readonly IAddressService _addressService;
		private readonly IMultimediumService _multimediumService;
		private readonly IBuildingService _buildingService;
		/// <summary>
		/// Rule set built on the first read of ValidationRules and reused after that.
		/// </summary>
		private ValidationRules _validatonRules;

		public EditSiteViewModel(IBuildingService buildingService, IStructureService structureService, IAddressService addressService
			, IMultimediumService multimediumService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
		{
			_structureService = structureService;
			_addressService = addressService;
			_multimediumService = multimediumService;
			_buildingService = buildingService;
		}

		public Structure SiteStructure { get; internal set; }

		public Address Address { get; internal set; }

		public Multimedium Multimedium { get; internal set; }

		public List<Structure> Buildings { get; internal set; }

		/// <summary>
		/// Loads the structure and its address on a worker thread and sets the title, then loads
		/// the image and the buildings in turn. Only errors from the first stage are wrapped here;
		/// the later two wrap their own. AddressId.Value throws when the site has no address id,
		/// and that error goes through HandleException.
		/// </summary>
		public async Task InitModifySite(int siteStructureId)
		{
			try
			{
				await Task.Run(() =>
				{
					SiteStructure = _structureService.Get(siteStructureId);
					Address = _addressService.Get(SiteStructure.AddressId.Value);
					// The title falls back to the formatted address when the label is empty or
					// whitespace, so a label of "  " shows Address.Format().
					Title = Title = string.IsNullOrWhiteSpace(SiteStructure.Label) ? Address.Format() : SiteStructure.Label;
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed loading edit building with buildingStructureId:'{siteStructureId}'");
			}

			await LoadMultimedium();
			await LoadBuildings();
		}



		/// <summary>
		/// Built lazily once. The delegate reads this.Address when validation runs, not when the
		/// rule is built, so the cached rule sees a replaced Address object.
		/// </summary>
		public ValidationRules ValidationRules
		{
			get
			{
				if (_validatonRules != null)
					return _validatonRules;

				var rules = new ValidationRules();

				rules.Add(new CustomValidationRule<Tuple<string, string>>(
						  nameof(ValidationRuleType.OneOfAddressFiledsMandatory),
						  delegate { return new Tuple<string, string>(this.Address.Label, this.Address.Street); },
						  CheckIfAtLeastOneValueIsProvided));
				
				_validatonRules = rules;

				return _validatonRules;
			}
		}

		public ValidationResult Validate()
		{
			return ValidationRules.Validate(true);
		}

		/// <summary>
		/// The address and structure are written only when both are loaded. The building order is
		/// written either way, and a failure is wrapped with the site id, which may be null.
		/// </summary>
		public void Save()
		{
			try
			{
				if (Address != null && SiteStructure != null)
				{
					_addressService.Update(Address);
					// The structure label is replaced by whatever Address.ResidenceOrAddress
					// returns, so the saved structure carries the edited address's label.
					SiteStructure.Label = Address.ResidenceOrAddress();
					this._structureService.Update(SiteStructure);
				}

				UpdateOrderOfBuildingLayers();
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed saving Building with buildingStructureId:'{SiteStructure?.Id}'");
			}
		}

		/// <summary>
		/// Both permission checks pass the site id, which is null until InitModifySite has loaded
		/// the structure.
		/// </summary>
		public bool CanViewContacts => CurrentLogin.CheckPermission(Permission.SiteView, SiteStructure?.Id);
		public bool CanEditContacts => CurrentLogin.CheckPermission(Permission.SiteEdit, SiteStructure?.Id);

		/// <summary>
		/// Sends the current list to the service as ISortedStructure items, then re-sorts the local
		/// list by Index. Does nothing when buildings were never loaded.
		/// </summary>
		private void UpdateOrderOfBuildingLayers()
		{
			if (Buildings != null)
			{
				this._structureService.UpdateOrderOfStructures(Buildings.ToList<ISortedStructure>());
				// OrderBy is stable, so buildings with equal Index keep their current relative
				// order.
				Buildings = Buildings.OrderBy(bl => bl.Index).ToList();
			}
		}

		public async Task LoadMultimedium()
		{
			try
			{
				await Task.Run(() =>
				{
					// Keeps only the first multimedium listed for the site, or null when there is
					// none.
					Multimedium = this._multimediumService.ListByStructure(SiteStructure.Id.Value).FirstOrDefault();
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed loading multimedium for buildingStructureId:'{SiteStructure?.Id}'");
			}
		}

		public async Task LoadBuildings()
		{
			try
			{
				await Task.Run(() =>
				{
					// If buildings were already loaded, their order is written back before the
					// list is replaced, so the reload does not discard an unsaved ordering.
					if (Buildings != null)
						UpdateOrderOfBuildingLayers();
					Buildings = _structureService.ListByParent(SiteStructure.Id.Value);
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed loading structures for siteStructureId:'{SiteStructure?.Id}'");
			}
		}

		/// <summary>
		/// A picture with data replaces the image: any existing record is deleted first, then a new
		/// one dated now is inserted for the site. A null picture or null Data only clears the
		/// in-memory reference and deletes nothing. Exceptions here are not passed through
		/// HandleException.
		/// </summary>
		public async Task UpdateImage(PictureData pictureData)
		{
			if (pictureData?.Data != null)
			{

				if (Multimedium != null)
				{
					await Task.Run(() =>
					{
						_multimediumService.Delete(Multimedium.Id.Value);
					}).ConfigureAwait(false);
					Multimedium = null;
				}

				Multimedium = new Multimedium { DateTaken = DateTime.Now, Type = MultimediumType.Unspecified };
				await _multimediumService.InsertFor<Structure>(Multimedium, pictureData, SiteStructure.Id.Value);
			}
			else
			{
				this.Multimedium = null;
			}
		}

		public async Task DeleteBuilding()
		{
			try
			{
				await Task.Run(() =>
				{
					// Deletes the structure with the loaded site's id.
					this._structureService.DeleteStructure(SiteStructure.Id.Value);
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed Deleting Building with buildingStructureId:'{SiteStructure.Id}'");
			}
		}

		public async Task<DeleteStructureSummary> GetDeleteBuildingSummary()
		{
			try
			{
				DeleteStructureSummary listItemText = null;
				// The result is captured from the worker thread through a local and returned after
				// the await.
				await Task.Run(() =>
				{
					listItemText = this._structureService.GetDeleteStructureSummary(SiteStructure.Id.Value);
				});
				return listItemText;
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed retrieving Delete message for Building with siteStructureId:'{SiteStructure.Id}'");
			}
		}

		/// <summary>
		/// Fails only when both values are null, empty or whitespace. Label "" with Street "Main"
		/// passes; Label " " with Street null fails.
		/// </summary>
		private static ValidationResult CheckIfAtLeastOneValueIsProvided(Tuple<string, string> tuple)
		{
			return string.IsNullOrWhiteSpace(tuple.Item1) && string.IsNullOrWhiteSpace(tuple.Item2)
				 ? new ValidationResult("at least one field is required", null, null)
				 : new ValidationResult(null, null, "Valid");
		}

		public async Task<BuildingSummary> AddBuilding()
		{
			try
			{
				// Builds a new address from the site's address with Label set to null, and the
				// building service creates a building from it under the site id.
				var building = new Address(Address) { Label = null };
				return await this._buildingService.Create(SiteStructure.Id, building);
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed adding building with siteStructureId:'{SiteStructure.Id}'");
			}
		}
	}
}
