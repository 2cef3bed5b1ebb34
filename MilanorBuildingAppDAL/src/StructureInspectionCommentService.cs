/*
 * Keeps at most one free-text comment per inspection and structure pair in
 * StructureInspectionComment rows, using the database and error service passed to the base class.
 * Update compares the new text with the pair's single live row and then inserts, changes or
 * deletes it, or does nothing. GetComment and ListByInspection read those rows. Every query skips
 * rows flagged IsDeleted, and each failure is passed to HandleException and the result is thrown.
 */
using Milanor.Building.App.Model.Table;
using Autofac;
using SQLite;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    class StructureInspectionCommentService : BaseService, IStructureInspectionCommentService
    {
        public StructureInspectionCommentService(IBuildingDatabase database, IErrorService errorService) : base(database, errorService)
        {

        }

        public async Task Update(int inspectionId, int structureId, string comment)
        {
            try
            {
                // SingleOrDefault yields null when the pair has no live row and throws when it has
                // more than one, and the catch below turns that into the handled exception.
                var dbEntity = await Task.Run(() => Database.Table<StructureInspectionComment>().SingleOrDefault(e => e.IsDeleted == false && e.InspectionId == inspectionId && e.StructureId == structureId)).ConfigureAwait(false);

                // With stored "old": new "" deletes, "new" updates and "old" does nothing. With no
                // row: "x" inserts and null does nothing.
                if (dbEntity != null)
                {
                    // Delete existing comment where new value is empty or null
                    if (string.IsNullOrEmpty(comment))
                    {
                        await Task.Run(() => Database.Delete<StructureInspectionComment>(dbEntity.Id.Value));
                    }
                    // Update existing comment (only if different)
                    else if (!dbEntity.Comment.Equals(comment))
                    {
                        dbEntity.Comment = comment;
                        await Task.Run(() => Database.Update<StructureInspectionComment>(dbEntity, false));
                    }
                }
                // Insert non-existing comment where value is not empty or null
                else if (!string.IsNullOrEmpty(comment))
                {
                    var insert = new StructureInspectionComment
                    {
                        InspectionId = inspectionId,
                        StructureId = structureId,
                        Comment = comment
                    };

                    await Database.InsertAsync<StructureInspectionComment>(insert, false);
                }
            }
            catch (Exception e)
            {
                // The message carries both ids and the attempted text, so a failure can be traced
                // to its input.
                throw HandleException(e, $"Failed updating StructureInspectionComment for inspectionid:'{inspectionId}' and structureId:'{structureId}' with value:'{comment}'");
            }
        }

        public string GetComment(int inspectionId, int structureId)
        {
            string comment = null;
            try
            {
                // Returns null when no live row matches, and Update never stores an empty string.
                comment = Database.Table<StructureInspectionComment>().SingleOrDefault(e => e.IsDeleted == false && e.InspectionId == inspectionId && e.StructureId == structureId)?.Comment;
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed retrieving StructureInspectionComment for inspectionid:'{inspectionId}' and structureId:'{structureId}'");
            }
            return comment;
        }

        public List<StructureInspectionComment> ListByInspection(int inspectionId)
        {
            List<StructureInspectionComment> comments;
            try
            {
                // Returns an empty list, not null, when the inspection has no live comments.
                comments = Database.Table<StructureInspectionComment>().Where(e => e.IsDeleted == false && e.InspectionId == inspectionId).ToList();
            }
            catch (Exception e)
            {
                throw HandleException(e, $"Failed retrieving StructureInspectionComment ListByInspection for inspectionid:'{inspectionId}'");
            }
            return comments;
        }
    }
}
