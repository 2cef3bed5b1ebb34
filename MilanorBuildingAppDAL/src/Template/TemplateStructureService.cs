/*
 * Reads and writes template structures. Get builds a detail tree by recursing through parent-child
 * links. It gives fixed-label types their translated label and attaches the active check points of
 * each structure through the check-point services.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using Milanor.Building.App.Model.Table.Template;
using Structure = Milanor.Building.App.Model.Table.Template.Structure;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Milanor.Building.App.DAL.Template
{
	class TemplateStructureService : BaseService, ITemplateStructureService
	{
		private readonly ITemplateStructureLinkService _templateStructureLinkService;
		private readonly ITemplateCheckPointService _templateCheckPointService;
		private readonly ITemplateCheckPointStructureService _templateCheckPointStructureService;

		public TemplateStructureService(IBuildingDatabase database,
										IErrorService errorService,
										ITemplateStructureLinkService templateStructureLinkService,
										ITemplateCheckPointService templateCheckPointService,
										ITemplateCheckPointStructureService templateCheckPointStructureService) : base(database, errorService)
		{
			_templateStructureLinkService = templateStructureLinkService;
			_templateCheckPointService = templateCheckPointService;
			_templateCheckPointStructureService = templateCheckPointStructureService;
		}

		public void Insert(Structure templateStructure)
		{
			Database.Insert(templateStructure);
		}

		public void Update(Structure templateStructure)
		{
			Database.Update<Structure>(templateStructure);
		}

		public void Delete(int templateStructureId)
		{
			Database.Delete<Structure>(templateStructureId);
		}

		public List<Structure> ListByType(params StructureType[] structureType)
		{
			// A list, whose Contains SQLite turns into IN; an array's binds to a span it cannot translate.
			var types = structureType.ToList();
			// Only non-deleted structures marked active are returned. Passing no types yields an
			// empty list.
			return Database.Table<Structure>().Where(s => s.IsDeleted == false && types.Contains(s.Type) && s.Active == true).ToList();
		}

		/// <summary>
		/// Throws when the structure or any linked child is missing. The link graph must contain no
		/// cycle, since every child is loaded by calling Get again.
		/// </summary>
		public StructureTemplateDetail Get(int templateStructureId)
		{
			var templateStructure = Database.Get<Structure>(templateStructureId, false);
			if (templateStructure == null) throw new Exception(string.Format("Error templateStructure full get. Did not found a template templateStructure with Id '{0}'.", templateStructureId));

			// For these types the translated label replaces the stored one. It is set before
			// mapping so that the model carries it, and it is never saved.
			if (StructureBusinessRules.GetStructureTypesWithFixedLabels().Contains(templateStructure.Type))
			{
				templateStructure.Label = EnumTranslations.GetTranslation(templateStructure.Type); 
			}

			var templateStructureModel = BuildingAutoMapper.Map<StructureTemplateDetail>(templateStructure);

			var templateStructureLinks = _templateStructureLinkService.ListByParentId(templateStructureId);
			foreach (var templateStructureLink in templateStructureLinks)
			{
                var childStructure = Get(templateStructureLink.TemplateChildStructureId);
                templateStructureModel.Children.Add(childStructure);
			}

			var templateCheckPointLinks = _templateCheckPointStructureService.ListByTemplateStructure(templateStructureId);
			foreach (var templateCheckPointLink in templateCheckPointLinks)
			{
				var templateCheckPoint = _templateCheckPointService.Get(templateCheckPointLink.TemplateCheckPointId);
				// Inactive check points are skipped. The links are still read, but those check
				// points are left out of the model.
				if (templateCheckPoint?.Active ?? false) templateStructureModel.CheckPoints.Add(templateCheckPoint);
			}

			return templateStructureModel;
		}
	}
}
