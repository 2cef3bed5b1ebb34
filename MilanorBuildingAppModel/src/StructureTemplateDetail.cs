/*
 * A template structure that holds its child structures and checkpoints as lists, created empty so
 * a template tree can be filled in recursively.
 */
using Milanor.Building.App.Model.Table.Template;
using System.Collections.Generic;

namespace Milanor.Building.App.Model
{
    public class StructureTemplateDetail : Structure
    {
        /// <summary>
        /// The private setter keeps the list object fixed; children are added to it, not replaced.
        /// </summary>
        public List<StructureTemplateDetail> Children { get; private set; }

        public List<CheckPointTemplateDetail> CheckPoints { get; private set; }

        public StructureTemplateDetail()
        {
            Children = new List<StructureTemplateDetail>();
            CheckPoints = new List<CheckPointTemplateDetail>();
        }
    }
}
