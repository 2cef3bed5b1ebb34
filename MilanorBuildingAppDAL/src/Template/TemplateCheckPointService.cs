/*
 * Reads and writes template check points. Get loads one check point, maps it to a detail model,
 * and then fills in its inspection types from the linked service. InsertAvailableFor writes one
 * link row for each inspection type offered. The check point must already be stored so that its Id
 * is set.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.DAL.Template
{
	class TemplateCheckPointService : BaseService, ITemplateCheckPointService
	{
		private readonly ITemplateCheckPointInspectionTypeService _templateCheckPointInspectionTypeService;


		public TemplateCheckPointService(IBuildingDatabase database, IErrorService errorService, ITemplateCheckPointInspectionTypeService templateCheckPointInspectionTypeService) : base(database, errorService)
		{
			_templateCheckPointInspectionTypeService = templateCheckPointInspectionTypeService;
		}

		public void Insert(CheckPoint templateCheckPoint)
		{
			Database.Insert(templateCheckPoint);
		}

		public void Update(CheckPoint templateCheckPoint)
		{
			Database.Update<CheckPoint>(templateCheckPoint);
		}

		public void Delete(int templateCheckPointId)
		{
			Database.Delete<CheckPoint>(templateCheckPointId);
		}

		/// <summary>
		/// Throws when no check point has this id. Each inspection-type row goes into the available
		/// list, and mandatory rows also go into the mandatory list. Example: rows A (mandatory)
		/// and B give Available [A, B] and Mandatory [A].
		/// </summary>
		public CheckPointTemplateDetail Get(int templateCheckPointId)
		{

			var templateCheckPoint = Database.Get<CheckPoint>(templateCheckPointId, false);
			if (templateCheckPoint == null) throw new Exception(string.Format("Error templateStructure full get. Did not found a template CheckPoint with Id '{0}'.", templateCheckPointId));

			var pointTemplateModel = BuildingAutoMapper.Map<CheckPointTemplateDetail>(templateCheckPoint);

			var availableAndMandatory = _templateCheckPointInspectionTypeService.ListForCheckPoint(templateCheckPointId);

			foreach (var inspectionType in availableAndMandatory)
			{
				pointTemplateModel.AvailableForInspectionTypes.Add(inspectionType.InspectionType);

				if (inspectionType.Mandatory) pointTemplateModel.MandatoryInspectionTypes.Add(inspectionType.InspectionType);
			}

			return pointTemplateModel;
		}

		/// <summary>
		/// Reading Id.Value throws if the check point has not been inserted yet. A null mandatory
		/// list marks every row non-mandatory. Types that are only in the mandatory list get no
		/// row. A type repeated in the available list is inserted once per occurrence.
		/// </summary>
		public void InsertAvailableFor(CheckPoint templateCheckPoint, List<InspectionType> availableForInspectionTypes, List<InspectionType> mandatoryForInspectionTypes = null)
		{
			foreach (var inspectionType in availableForInspectionTypes)
			{
				_templateCheckPointInspectionTypeService.Insert(new CheckPointInspectionType()
				{
					InspectionType = inspectionType,
					Mandatory = mandatoryForInspectionTypes?.Contains(inspectionType) ?? false,
					TemplateCheckPointId = templateCheckPoint.Id.Value
				});
			}
		}
	}
}
