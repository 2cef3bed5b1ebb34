/*
 * Loads one multimedium into the Multimedium property, then updates or removes its annotations,
 * running each service call on a background thread through Task.Run. InitAsync must be awaited
 * first, because Update and RemoveAnnotations both read Multimedium, which stays null until then.
 * Exceptions are converted by the base class's HandleException and rethrown.
 */
using Milanor.Building.App.DAL;
using System;
using System.Threading.Tasks;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;


namespace Milanor.Building.App.ViewModel
{
    public class AnnotateMultimediumViewModel : BaseViewModel
    {
        private readonly IMultimediumService _multimediumService;

        public Multimedium Multimedium { get; private set; }

        public AnnotateMultimediumViewModel(
            IMultimediumService multimediumService,
            IErrorService errorService,
            IReadOnlyUserStoreService userStoreService) : base(errorService, userStoreService)
        {
            _multimediumService = multimediumService;
        }

        public async Task InitAsync(int multimediumId)
        {
            try
            {
                // Loads with the second argument false; RemoveAnnotations passes the same value
                // when it reloads.
                await Task.Run(() => { Multimedium = _multimediumService.Get(multimediumId, false); });
            }
            catch (Exception exception)
            {
                throw HandleException(exception,
                    $"Failed removing annotations on multimedium with id:'{Multimedium?.Id}'");
            }
        }

        public async Task Update(PictureData pictureData)
        {
            try
            {
                await Task.Run(() => { _multimediumService.UpdateWithAnnotations(Multimedium, pictureData); });
            }
            catch (Exception exception)
            {
                throw HandleException(exception,
                    $"Failed adding/updating annotations on multimedium with id:'{Multimedium?.Id}'");
            }
        }

        public async Task RemoveAnnotations()
        {
            try
            {
                await Task.Run(() =>
                {
                    // When the item has no annotation, both the delete and the reload are skipped,
                    // so the call changes nothing.
                    if(Multimedium.WithAnnotation)
                    {
                        _multimediumService.DeleteAnnotations(Multimedium.Id.Value);
                        // Reloads after deleting so that Multimedium matches the stored state
                        // instead of the object held before the delete.
                        Multimedium = _multimediumService.Get(Multimedium.Id.Value, false);
                    }
                });
                
            }
            catch (Exception exception)
            {
                throw HandleException(exception,
                    $"Failed removing annotations on multimedium with id:'{Multimedium?.Id}'");
            }
        }
    }
}
