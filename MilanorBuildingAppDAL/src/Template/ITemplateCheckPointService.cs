/*
 * Contract for template checkpoints: insert, update, delete by id, and fetch a
 * CheckPointTemplateDetail by id. It also records the inspection types a checkpoint is available
 * for, with an optional mandatory list that defaults to null.
 */
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Enums;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL.Template
{
    public interface ITemplateCheckPointService
    {
        void Insert(CheckPoint templateCheckPoint);
        void Update(CheckPoint templateCheckPoint);
        void Delete(int templateCheckPointId);
        CheckPointTemplateDetail Get(int templateCheckPointId);
        void InsertAvailableFor(CheckPoint templateCheckPoint, List<InspectionType> availableForInspectionTypes, List<InspectionType> mandatoryForInspectionTypes = null);
    }
}
