/*
 * Holds the multimedia items shown full screen and the id of the item to open first. One Init
 * method fills Multimedia from a structure, an issue, an inspection checkpoint, a single item, or
 * a list the caller already has. RemoveMultimedium and ReloadMultimedium then change that same
 * list in place, while the update methods only write through the service. Service calls run on a
 * background task, and any failure is passed to HandleException and the exception it returns is
 * thrown.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using Milanor.Building.App.DAL;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table;


namespace Milanor.Building.App.ViewModel
{
	public class FullScreenMultimediaViewModel : BaseViewModel
	{
		#region constructor

		public FullScreenMultimediaViewModel(IMultimediumService multimediumService, IErrorService errorService, IReadOnlyUserStoreService userStoreService)
			: base(errorService,userStoreService)
		{
			_multimediumService = multimediumService;
		}
		#endregion

		#region properties
		/// <summary>
		/// Stays null when the caller names no item to open first; only InitWithList falls back to
		/// the first item's id.
		/// </summary>
		public int? StartMultimediumId { get; private set; }

		/// <summary>
		/// Null until an Init method has run, and RemoveMultimedium and ReloadMultimedium need it
		/// to be set.
		/// </summary>
		public List<Multimedium> Multimedia { get; private set; }
		#endregion

		#region public methods


		/// <summary>
		/// The starting id is stored before loading, so it stays set even when the load throws, and
		/// it is not checked against the loaded list.
		/// </summary>
		public async Task InitFromStructure(int structureId, int? showMultimediumId)
		{
			StartMultimediumId = showMultimediumId;
			try
			{
				await Task.Run(() =>
				{
					Multimedia = _multimediumService.ListByStructure(structureId);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading fullscreen multimedia for structureId:'{structureId}'");
			}
		}

		public async Task InitFromIssue(int issueId, int? showMultimediumId)
		{
			StartMultimediumId = showMultimediumId;
			try
			{
				await Task.Run(() =>
				{
					Multimedia = _multimediumService.ListByIssue(issueId);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading fullscreen multimedia for issueId:'{issueId}'");
			}
		}

		public async Task InitFromInspectionCheckPoint(int inspectionCheckPointId, int? showMultimediumId)
		{
			StartMultimediumId = showMultimediumId;
			try
			{
				await Task.Run(() =>
				{
					Multimedia = _multimediumService.ListByInspectionCheckPoint(inspectionCheckPointId);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading fullscreen multimedia for inspectionCheckPointId:'{inspectionCheckPointId}'");
			}
		}

		public async Task InitFromMultimedium(int multimediumId)
		{
			try
			{
				await Task.Run(() =>
				{
					StartMultimediumId = multimediumId;
					Multimedia = new List<Multimedium>() { _multimediumService.Get(multimediumId) };
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed loading fullscreen multimedia for multimediumId:'{multimediumId}'");
			}
		}

		/// <summary>
		/// Keeps the given list object as Multimedia, so later removals and reloads also change the
		/// caller's list. Without a selected id the first item's id is used: items with ids 7 and 9
		/// start at 7, and a null or empty list leaves it null.
		/// </summary>
		public void InitWithList(List<Multimedium> multimedia, int? _selectedMultimediumId)
		{
			Multimedia = multimedia;
			StartMultimediumId = _selectedMultimediumId ?? multimedia?.FirstOrDefault()?.Id;
		}

		/// <summary>
		/// Deletes through the service first and takes the item out of the list only after that
		/// succeeds, so a failed delete leaves the list as it was. The item's Id must have a value,
		/// and List.Remove matches the item by Equals.
		/// </summary>
		public async Task RemoveMultimedium(Multimedium multimedium)
		{
			try
			{
				await Task.Run(() =>
				{
					_multimediumService.Delete(multimedium.Id.Value);
					Multimedia.Remove(multimedium);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed removing multimedium with id:'{multimedium?.Id}'");
			}
		}

		public async Task UpdateMultimedium(Multimedium multimedium)
		{
			try
			{
				await Task.Run(() =>
				{
					_multimediumService.Update(multimedium);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed updating multimedium with id:'{multimedium?.Id}'");
			}
		}

		/// <summary>
		/// Passes picture data to the service along with the item. The in-memory list keeps the old
		/// object until ReloadMultimedium replaces it.
		/// </summary>
		public async Task UpdateMultimedium(Multimedium multimedium, PictureData pictureData)
		{
			try
			{
				await Task.Run(() =>
				{
					_multimediumService.Update(multimedium, pictureData);
				});
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed updating pictureData for multimedium with id:'{multimedium?.Id}'");
			}
		}

		/// <summary>
		/// Fetches the stored item and puts it back at the same position, so the order is kept:
		/// with ids 3, 5 and 8, reloading 5 puts the new object at index 1. Single throws unless
		/// exactly one item in the list has that id.
		/// </summary>
		public async Task<Multimedium> ReloadMultimedium(int multimediumId)
		{
			try
			{
				Multimedium updatedMultimedum = null;
				await Task.Run(() =>
				{
					updatedMultimedum = _multimediumService.Get(multimediumId);
					var oldIndex = Multimedia.IndexOf(Multimedia.Single(m => m.Id == multimediumId));
					Multimedia.RemoveAt(oldIndex);
					Multimedia.Insert(oldIndex, updatedMultimedum);
				});
				return updatedMultimedum;
			}
			catch (Exception e)
			{
				throw HandleException(e, $"Failed reloading multimedium with id:'{multimediumId}'");
			}
		}

		#endregion

		#region private properties

		private readonly IMultimediumService _multimediumService;

		#endregion
	}
}
