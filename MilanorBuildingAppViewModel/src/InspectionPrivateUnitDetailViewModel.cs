/*
 * Loads and edits one private unit within an inspection. Load fills the inspection, the unit's
 * structure, its first multimedium, contacts, check points grouped by category, the comment,
 * meters and direct issues. The meter setters find a reading by id in Meters, change it in place
 * and persist it, so Load must have finished first. Save writes InspectionComment back. The
 * permission and visibility properties read the loaded Inspection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.ViewModel.Interfaces;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Autofac;

namespace Milanor.Building.App.ViewModel
{
	public class InspectionPrivateUnitDetailViewModel : InspectionCheckPointListBaseViewModel, IMeterReadingViewModel
	{
		readonly IMultimediumService _multimediumService;
		readonly IStructureContactService _structureContactService;
		readonly IActionService _actionService;
		readonly IMeterService _meterService;
		readonly IStructureInspectionCommentService _structureInspectionCommentService;
		readonly IInspectionService _inspectionService;
		readonly IAppProperties _appProperties;
		readonly IProductsService _productsService;
		readonly IInspectionStructureService _inspectionStructureService;

		public Dictionary<IssueCategoryType, List<InspectionCheckPointDetail>> InspectionCheckPointGroups { get; private set; }

		public InspectionPrivateUnitDetailViewModel(IStructureService structureService, IInspectionCheckPointService inspectionCheckPointService,
			IInspectionStructureService inspectionStructureService, IIssueService issueService, IMultimediumService multimediumService, 
			IStructureContactService structureContactService, IActionService actionService, IMeterService meterService, IStructureInspectionCommentService structureInspectionCommentService,
			IErrorService errorService, IReadOnlyUserStoreService userStoreService, IInspectionService inspectionService, 
			IProductsService productsService, IAppProperties appProperties)
			: base(structureService, inspectionCheckPointService, inspectionStructureService, issueService, inspectionService, errorService, userStoreService, multimediumService)
		{
			_multimediumService = multimediumService;
			_structureContactService = structureContactService;
			_actionService = actionService;
			_meterService = meterService;
			_structureInspectionCommentService = structureInspectionCommentService;
			_inspectionService = inspectionService;
			_productsService = productsService;
			_appProperties = appProperties;
			_inspectionStructureService = inspectionStructureService;
		}
		/// <summary>
		/// Filled by LoadDirectIssues with one key for every IssueCategoryType value, so a category
		/// with no issues maps to an empty list rather than being absent.
		/// </summary>
		public Dictionary<IssueCategoryType, List<IssueSummary>> DirectIssueGroups { get; private set; }

		public List<MeterReadingDetail> Meters { get; private set; }

		public Inspection Inspection { get; private set; }

		public bool AskedCameraPermission {
			get => _appProperties.AskedCameraPermission;
			set => _appProperties.AskedCameraPermission = value;
		}

		/// <summary>
		/// Reads Inspection.RootStructureId without a null check, so it needs Load to have set
		/// Inspection.
		/// </summary>
		public bool CanEditOnTheGo => CurrentLogin.CheckPermission(Permission.ViewApartmentInspectionActions,
			Inspection.RootStructureId);

		/// <summary>
		/// Given edit permission, exactly one of these is true: non-walkthrough inspections edit
		/// check points and walkthroughs edit elements.
		/// </summary>
		public bool CanEditCheckPoints => CanEditOnTheGo && Inspection.Type != InspectionType.Walkthrough;
		public bool CanEditElements => CanEditOnTheGo && Inspection.Type == InspectionType.Walkthrough;

		/// <summary>
		/// These overrides call .Value on the loaded ids, so they throw if read before Load or if
		/// an id is null.
		/// </summary>
		public override int InspectionId => Inspection.Id.Value;
		public override int StructureId => PrivateUnitStructure.Id.Value;

		/// <summary>
		/// The root is the unit's building structure, not Inspection.RootStructureId, which the
		/// permission properties use.
		/// </summary>
		public override int RootStructureId => PrivateUnitStructure.BuildingStructureId.Value;

		public override InspectionType InspectionType => Inspection.Type;

		public override StructureType StructureType => PrivateUnitStructure.Type;

		public Structure PrivateUnitStructure { get; set; }


		public Multimedium Multimedium { get; set; }

		public List<FullStructureContact> StructureContacts { get; set; }

		public List<InspectionCheckPointDetail> InspectionCheckPoints { get; set; }

		public string ElementsSummaryLabel { get; set; }

		public string ContactsSummaryLabel { get; set; }

		public string InspectionComment { get; set; }

		public override async Task Load(int inspectionId, int privateUnitsStructureId)
		{
			try
			{
				// The service calls are synchronous, so they run on the thread pool to keep the
				// caller free.
				await Task.Run(() =>
				{
					Inspection = _inspectionService.Get(inspectionId);
					PrivateUnitStructure = _structureService.Get(privateUnitsStructureId);
					Multimedium = _multimediumService.ListByStructure(privateUnitsStructureId).FirstOrDefault();
					StructureContacts = _structureContactService.ListByStructure(privateUnitsStructureId);
					// InspectionId reads the Inspection assigned above, so that assignment must
					// stay first in this block.
					InspectionCheckPoints = InspectionCheckPointService.InspectionCheckPoints(InspectionId, privateUnitsStructureId);
					InspectionComment = _structureInspectionCommentService.GetComment(inspectionId, privateUnitsStructureId);
					// Only categories that occur become keys, unlike DirectIssueGroups. For
					// example, check points in categories A, A and B give {A: 2 items, B: 1 item}.
					InspectionCheckPointGroups = InspectionCheckPoints.ToLookup(c => c.CategoryType).ToDictionary(cg => cg.Key, cg => cg.ToList());
					Title = PrivateUnitStructure?.Label;
				}).ConfigureAwait(false);

				var meters = await _meterService.ListByApartment(inspectionId, privateUnitsStructureId).ConfigureAwait(false);
				Meters = meters;

				// Runs last because it reads InspectionId and StructureId, which need both
				// Inspection and PrivateUnitStructure set.
				await LoadDirectIssues();
			}
			catch (Exception ex)
			{
				// The exception goes to HandleException and is not rethrown, so the caller's await
				// finishes normally after a failed load.
				HandleException(ex, $"Failed initalising Inspection apartmentdetailviewmodel with structureId:'{privateUnitsStructureId}', inspectionId:'{inspectionId}'");
			}
		}

		public async Task LoadDirectIssues()
		{
			await Task.Run(() =>
			{
				List<IssueSummary> issues = IssueService.List(inspectionId: InspectionId, locationStructureId: StructureId);

				DirectIssueGroups = new Dictionary<IssueCategoryType, List<IssueSummary>>();
				// Issues with a TemplateCheckPointId are left out of every group. For example, an
				// issue in category X tied to a template check point does not appear under X.
				foreach (IssueCategoryType category in Enum.GetValues(typeof(IssueCategoryType)).Cast<IssueCategoryType>())
					DirectIssueGroups.Add(category, issues.Where(i => i.Category == category && !i.TemplateCheckPointId.HasValue).ToList());
			});
		}

		public async Task SetMeterValue(int meterReadingId, string value)
		{
			try
			{
				await Task.Run(() =>
				{
					// Single throws when no reading or more than one reading has this id. That
					// exception is caught below, so nothing is updated.
					MeterReadingDetail meter = Meters.Single(m => m.MeterReading.Id == meterReadingId);
					// Changes the shared MeterReading held in Meters, so the list shows the new
					// value even if the update call fails.
					meter.MeterReading.Value = value;
					_meterService.UpdateMeterReading(meter.MeterReading);
				});
			}
			catch (Exception ex)
			{
				HandleException(ex, $"Failed setting meterReadingValue value:'{value}', meterReadingId:'{meterReadingId}', inspectionId:'{InspectionId}'");
			}
		}

		public async Task SetMeterDateTime(int meterReadingId, DateTime? dateTime)
		{
			try
			{
				await Task.Run(() =>
				{
					MeterReadingDetail meter = Meters.Single(m => m.MeterReading.Id == meterReadingId);
					meter.MeterReading.DateTime = dateTime;
					_meterService.UpdateMeterReading(meter.MeterReading);
				});
			}
			catch (Exception ex)
			{
				HandleException(ex, $"Failed setting meterReadingValue dateTime:'{dateTime}', meterReadingId:'{meterReadingId}', inspectionId:'{InspectionId}'");
			}
		}

		public async Task SetMeterReadingMultimedium(int meterReadingId, PictureData pictureData)
		{
			try
			{
				// Looked up before anything is deleted, so an unknown id throws before the current
				// picture is touched.
				MeterReadingDetail meterDetails = Meters.Single(m => m.MeterReading.Id == meterReadingId);

				await Task.Run(() =>
				{
					// Any existing picture is deleted first, so a null pictureData only removes
					// the picture and a non-null one replaces it.
					if (meterDetails.MeterReadingMultimedium != null)
					{
						_multimediumService.Delete(meterDetails.MeterReadingMultimedium.Id.Value);
						meterDetails.MeterReadingMultimedium = null;
					}
				});

				// save new multimedium to mobile database
				if (pictureData != null)
				{
					var multimedium = new Multimedium { DateTaken = DateTime.Now, Type = MultimediumType.Image };
					// InsertFor is given the multimedium object that is then attached to the
					// reading.
					await _multimediumService.InsertFor<MeterReading>(multimedium, pictureData, meterReadingId);

					meterDetails.MeterReadingMultimedium = multimedium;
				}
				else
					meterDetails.MeterReadingMultimedium = null;
			}
			catch (Exception ex)
			{
				HandleException(ex, $"Failed setting/deleting meterreading multimedium to meterReadingId:'{meterReadingId}'");
			}
		}

		public async Task Save()
		{
			try
			{
				await _structureInspectionCommentService.Update(InspectionId, StructureId, InspectionComment);
			}
			catch (Exception ex)
			{
				// Unlike the other methods, this rethrows what HandleException returns, so callers
				// see a failed save.
				throw HandleException(ex,"Failed saving inspectionApartment (updating comment)");
			}
		}

		public bool DoesUserHaveAccessToPixometer() => _productsService.HasAccessToPixometer();

		/// <summary>
		/// These use Inspection?.Type, so they can be read before Load and pass null to the
		/// business rules.
		/// </summary>
		public bool ShowCheckPoints => InspectionBusinessRules.ShowCheckPoints(Inspection?.Type);
		public bool ShowElements => InspectionBusinessRules.ShowElements(Inspection?.Type);

		public bool CanViewContacts => CurrentLogin.CheckPermission(
			Permission.WalkthroughInspectionApartmentsView, Inspection?.RootStructureId);

		public bool CanEditContacts => CurrentLogin.CheckPermission(
			Permission.WalkthroughInspectionApartmentsContactsEdit, Inspection?.RootStructureId);
	}
}
