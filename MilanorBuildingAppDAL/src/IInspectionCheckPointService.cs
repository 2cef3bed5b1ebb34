/*
 * Declares listing an inspection's checkpoints, optionally for one structure, and updating a
 * checkpoint's value or its comment.
 */
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using System;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    public interface IInspectionCheckPointService
    {
        List<InspectionCheckPointDetail> InspectionCheckPoints(int inspectionId, int? structureId = null);
        /// <summary>
        /// Value may be null and the date defaults to null.
        /// </summary>
        void Update(int inspectionCheckPointId, CheckPointValue? value, DateTime? dateTimeValue = null);
        void Update(int inspectionCheckPointId, string comment);
    }
}
