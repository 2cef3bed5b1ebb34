/*
 * Template check point in TemplateCheckPoint: a label, the kind of value it takes, an issue
 * category, a reference text and an Active flag.
 */
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Model.Template;
using System;
using SQLite;

namespace Milanor.Building.App.Model.Table.Template
{
    [Table("TemplateCheckPoint")]
    public class CheckPoint : AServerEntity, ICheckPoint
    {
        public CheckPoint() : base() { }

        public string Label { get; set; }

        public CheckPointValueType ValueType { get; set; }

        public IssueCategoryType CategoryType { get; set; }

        public string Reference { get; set; }

        public bool Active { get; set; }
    }
}
