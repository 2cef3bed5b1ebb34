/*
 * Drives an inspection screen and wires up the app's Autofac container. InspectionViewModel must
 * be initialized with an inspection id before CancelInspection can use that id; Init marks the
 * inspection in progress, loads it and builds a title. IocConfig builds a container once from a
 * CommonIocModule and then acts as a static resolver. Resolution failures are turned into errors
 * handled by the registered IErrorService.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Milanor.Building.App.DAL;
using Milanor.Building.App.DAL.Template;
using Milanor.Building.App.Model.Table;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Service;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.ViewModel
{
    public class InspectionViewModel : BaseViewModel
    {
        private readonly IInspectionService _inspectionService;

        private readonly IInspectionLogService _inspectionLogService;

        private readonly ILocationService _locationService;

        private readonly ITemplateChecklistService _templateChecklistService;


        private int? _inspectionId;

        public Inspection Inspection;

        public InspectionViewModel(IInspectionService inspectionService,
                                   IErrorService errorService,
                                   IReadOnlyUserStoreService userStoreService,
                                   IInspectionLogService inspectionLogService,
                                   ILocationService locationService,
                                   ITemplateChecklistService templateChecklistService) :
            base(errorService, userStoreService)
        {
            _inspectionService = inspectionService;
            _inspectionLogService = inspectionLogService;
            _locationService = locationService;
            _templateChecklistService = templateChecklistService;
        }

        public async Task Init(int inspectionId)
        {
            _locationService.InitializeIfNeeded();
            _inspectionId = inspectionId;
            // This is awaited before Get, so the inspection is read only after it has been marked
            // in progress.
            await _inspectionService.SetInProgress(inspectionId);
            Inspection = _inspectionService.Get(inspectionId, false);
            // Title is the translated inspection type, or empty when no translation is found. With
            // a checklist node, a type translated as "Roof" and a node label "Gutters" give "Roof
            // - Gutters".
            Title = EnumTranslations.GetTranslation(Inspection.Type) ?? "";
            if (Inspection.TemplateChecklistNodeId != null)
            {
                Title += " - " + _templateChecklistService.GetChecklistNodeLabel(Inspection.TemplateChecklistNodeId.Value);
            }
        }

        /// <summary>
        /// Depends on Init having set the inspection id; otherwise reading its Value throws, and
        /// that failure is wrapped by HandleException like any other. The steps run in order:
        /// record the cancel action, delete the inspection's logs off the calling thread, then
        /// cancel the inspection.
        /// </summary>
        public async Task CancelInspection()
        {
            try
            {
                await _inspectionLogService.SaveUserLocation(_inspectionId.Value, null, InspectionLogType.Unspecified,
                                                             InspectionLogActionType.CancelInspection);
                await Task.Run(() => { _inspectionLogService.DeleteInspectionLogsForInspection(_inspectionId.Value); });
                await _inspectionService.CancelInspection(_inspectionId.Value);
            }
            catch (Exception exception)
            {
                throw HandleException(exception, $"Failed cancelling Inspection with inspectionId:'{_inspectionId}'");
            }
        }
    }

    public static class IocConfig
    {
        private static Autofac.IContainer Container { get; set; }

        public static void Initialize(CommonIocModule commonIocModule)
        {
            try
            {
                var builder = new Autofac.ContainerBuilder();
                commonIocModule.Builder = builder;
                commonIocModule.Load();
                // If Load or Build throws, the message is only written to the console and
                // Container keeps its earlier value, which is null on the first call.
                Container = builder.Build();
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
            }
        }

        public static T Resolve<T>()
        {
            try
            {
                return Container.Resolve<T>();
            }
            catch (Exception exception)
            {
                // IErrorService failures are rethrown directly, because handling them here would
                // call Resolve<IErrorService> again and recurse.
                if (typeof(T).Equals(typeof(IErrorService)))
                    throw;
                throw Resolve<IErrorService>()?.HandleException(exception, "Failed to Resolve " + typeof(T).Name + ", its not (yet?) registered");
            }
        }
    }
}
