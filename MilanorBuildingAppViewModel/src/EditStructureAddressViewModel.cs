/*
 * Edits the address of a structure. Init loads the structure, its address and the title on a
 * worker thread. The cached validation rule requires a label or a street, and Save writes the
 * address and then relabels and updates the structure. Init must run before Validate, because the
 * rule's delegate reads Address when it is evaluated.
 */
using System;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Validation;

namespace Milanor.Building.App.ViewModel
{
	public class EditStructureAddressViewModel : BaseViewModel
	{
		/// <summary>
		/// Protected, so derived classes can call the same services.
		/// </summary>
		protected readonly IStructureService StructureService;
		protected readonly IAddressService AddressService;

		public Structure Structure { get; internal set; }
		public Address Address { get; internal set; }

		public EditStructureAddressViewModel(IStructureService structureService, IAddressService addressService, IErrorService errorService, IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
		{
			this.StructureService = structureService;
			this.AddressService = addressService;
		}

		/// <summary>
		/// Any load failure is wrapped with the requested structure id, including a structure
		/// without an address id.
		/// </summary>
		public async Task Init(int structureId)
		{
			try
			{
				await Task.Run(() =>
				{
					Structure = StructureService.Get(structureId);
					Address = AddressService.Get(Structure.AddressId.Value);
					// An empty or whitespace label falls back to Address.Format().
					Title = string.IsNullOrWhiteSpace(Structure.Label) ? Address.Format() : Structure.Label;
				});
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed loading edit structure and address with StructureId:'{structureId}'");
			}
		}

		private ValidationRules _validatonRules;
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
		/// Writes nothing unless both Structure and Address are loaded. The address is updated
		/// first, and the structure is then saved with the label derived from it.
		/// </summary>
		public void Save()
		{
			try
			{
				if (Address != null && Structure != null)
				{
					AddressService.Update(Address);
					Structure.Label = Address.ResidenceOrAddress();
					StructureService.Update(Structure);
				}
			}
			catch (Exception ex)
			{
				throw HandleException(ex, $"Failed saving Structure and Address with structureId:'{Structure?.Id}'");
			}
		}

		/// <summary>
		/// Fails only when both label and street are null, empty or whitespace; one non-blank value
		/// is enough.
		/// </summary>
		private static ValidationResult CheckIfAtLeastOneValueIsProvided(Tuple<string, string> tuple)
		{
			return string.IsNullOrWhiteSpace(tuple.Item1) && string.IsNullOrWhiteSpace(tuple.Item2)
				 ? new ValidationResult("at least one field is required", null, null)
				 : new ValidationResult(null, null, "Valid");
		}
	}
}
