/*
 * Loads the multimedia items linked to one structure, issue or inspection checkpoint, or to
 * nothing, and adds newly taken pictures under the same link. Each Init method records its owner
 * id and fills Multimedia on a background thread. AddMultimedium then picks the insert call from
 * whichever id is set and appends the new item to that list, so one of the Init methods must run
 * first. MaximumImages and IsMaximumImagesReached cap how many pictures the list may hold. Camera
 * permission state is read from and written to the app properties.
 */
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Milanor.Building.App.ViewModel;

public class MultimediaViewModel : BaseViewModel
{
    private readonly IMultimediumService _multimediumService;
    private readonly IAppProperties _appProperties;

    public MultimediaViewModel(IMultimediumService multimediumService,
        IAppProperties appProperties,
        IErrorService errorService, 
        IReadOnlyUserStoreService userStoreService)
        : base(errorService, userStoreService)
    {
        _multimediumService = multimediumService;
        _appProperties = appProperties;
        MaximumImages = 6;
    }
    
    public List<Multimedium>? Multimedia { get; private set; }

    /// <summary>
    /// At most one of these ids is set by a single Init call. The Init methods do not clear the
    /// others, so on a reused instance AddMultimedium's priority order decides where new pictures
    /// go.
    /// </summary>
    private int? _structureId;
    private int? _issueId;
    private int? _inspectionCheckPointId;
    private int? _actionId;

    /// <summary>
    /// Picking from the library is allowed for a structure link or no link, and not once an issue
    /// or checkpoint id is set.
    /// </summary>
    public bool AllowFromLibrary => !_issueId.HasValue && !_inspectionCheckPointId.HasValue;

    public async Task InitFromStructureAsync(int structureId)
    {
        try
        {
            // The id and the list are both assigned inside the background task, so callers must
            // await this before reading either.
            await Task.Run(() =>
            {
                _structureId = structureId;
                Multimedia = _multimediumService.ListByStructure(structureId);
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed loading multimedia for structureId:'{structureId}'");
        }
    }

    public async Task InitFromIssueAsync(int issueId)
    {
        try
        {
            await Task.Run(() =>
            {
                _issueId = issueId;
                Multimedia = _multimediumService.ListByIssue(issueId);
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed loading multimedia for issueId:'{issueId}'");
        }
    }
    public async Task InitFromInspectionCheckPointAsync(int inspectionCheckPointId)
    {
        try
        {
            await Task.Run(() =>
        {
            _inspectionCheckPointId = inspectionCheckPointId;
            Multimedia = _multimediumService.ListByInspectionCheckPoint(inspectionCheckPointId);
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed loading multimedia for inspectionCheckPointId:'{inspectionCheckPointId}'");
        }
    }

    /// <summary>
    /// On first use this starts an empty list. When a list already exists, it re-checks each item
    /// against the store and drops the ones now marked deleted.
    /// </summary>
    public async Task InitWithoutLinkAsync()
    {
        try
        {
            await Task.Run(() =>
            {
                if (Multimedia == null)
                {
                    Multimedia = new List<Multimedium>();
                }
                else
                {
                    // This iterates over a copy because RemoveAll changes Multimedia, and changing
                    // a list while enumerating it throws InvalidOperationException. Every item is
                    // assumed to have an Id.
                    var oldList = new List<Multimedium>(Multimedia);
                    foreach (var multimedium in oldList)
                    {
                        if (_multimediumService.Get(multimedium.Id!.Value, true).IsDeleted) //Remove deleted items
                        {
                            Multimedia.RemoveAll(m => m.Id == multimedium.Id);
                        }
                    }
                }
            });
        }
        catch (Exception e)
        {
            throw HandleException(e, "Failed loading multimedia without link");
        }
    }

    public async Task<Multimedium?> AddMultimedium(PictureData pictureData)
    {
        try
        {
            // The item is built as an image with its size taken from the byte length of the
            // picture data and its date set to local time now.
            var multimedium = new Multimedium
            {
                Type = Milanor.Common.Enums.MultimediumType.Image,
                FileSize = pictureData.Data.Length,
                Width = pictureData.Width,
                Height = pictureData.Height,
                DateTaken = DateTime.Now
            };

            // Issue takes priority over structure, and structure over checkpoint. With no id set,
            // the item is inserted unlinked.
            if (_issueId.HasValue)
            {
                await _multimediumService.InsertFor<Issue>(multimedium, pictureData, _issueId.Value);
            }
            else if (_structureId.HasValue)
            {
                await _multimediumService.InsertFor<Structure>(multimedium, pictureData, _structureId.Value);
            }
            else if (_inspectionCheckPointId.HasValue)
            {
                await _multimediumService.InsertFor<InspectionCheckPoint>(multimedium, pictureData, _inspectionCheckPointId.Value);
            }
            else
            {
                await _multimediumService.Insert(multimedium, pictureData);
            }

            // The item is appended locally only after the insert succeeds, so a failed insert
            // leaves the list unchanged.
            Multimedia!.Add(multimedium);

            return multimedium;
        }
        catch (Exception e)
        {
            throw HandleException(e, $"Failed Adding multimedium to issueId:'{_issueId}' or structureId:'{_structureId}' or inspectionCheckPointId:'{_inspectionCheckPointId}' or actionId:'{_actionId}'");
        }
    }

    public bool AskedCameraPermission
    {
        get => _appProperties.AskedCameraPermission;
        set => _appProperties.AskedCameraPermission = value;
    }

    public int? MaximumImages { get; set; }

    /// <summary>
    /// A null MaximumImages means no cap. A null list gives a null count, and null &gt;= 6 is
    /// false, so the result is false. With 6 items and the default cap of 6, the result is true.
    /// </summary>
    public bool IsMaximumImagesReached()
    {
        return MaximumImages != null && Multimedia?.Count >= MaximumImages;
    }
}
