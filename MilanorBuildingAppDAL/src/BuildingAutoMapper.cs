/*
 * Builds one AutoMapper configuration on first use and maps table and template models to detail,
 * summary, tree-node and report models. Map picks the source map from the runtime type of the
 * object passed in and the destination from the type argument.
 */
using AutoMapper;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Maintenance;
using System.Collections.Generic;

namespace Milanor.Building.App.DAL
{
    internal static class BuildingAutoMapper
    {
        static IMapper _mapper;

        static IMapper Mapper
        {
            get
            {
                if (_mapper == null)
                {
                    var config = new MapperConfiguration(cfg =>
                    {
                        // A type may map to several destinations. IIssue maps to both IssueSummary
                        // and ReportDetailedIssue, and the type argument of Map decides which is
                        // used.
                        cfg.CreateMap<Model.Table.Template.Structure, StructureTemplateDetail>();
                        cfg.CreateMap<CheckPoint, CheckPointTemplateDetail>();
                        cfg.CreateMap<IIssue, IssueSummary>();
                        cfg.CreateMap<Model.Table.Structure, StructureTreeNode>();
                        // Whole structure lists map through the element map above.

                        cfg.CreateMap<IInspection, Common.Model.Report.InspectionReport>();
                        cfg.CreateMap<IStructure, Common.Model.Report.ReportStructure>();
                        cfg.CreateMap<IInspectionCheckPoint, Common.Model.Report.ReportInspectionCheckPoint>();
                        cfg.CreateMap<IMeterReading, Common.Model.Report.ReportMeterReading>();
                        cfg.CreateMap<IIssue, Common.Model.Report.ReportDetailedIssue>();
                        cfg.CreateMap<IAction, Common.Model.Report.ReportAction>();
                    });

                    _mapper = config.CreateMapper();
                }
                return _mapper;
            }
        }

        /// <summary>
        /// Passing a source and destination pair not registered above makes AutoMapper throw at
        /// call time.
        /// </summary>
        public static TDestination Map<TDestination>(object source)
        {
            return Mapper.Map<TDestination>(source);
        }

    }
}
