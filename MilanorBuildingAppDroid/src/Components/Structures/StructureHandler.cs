/*
 * Groups structure callbacks. Selection by id returns a Task so it can be awaited, while the
 * updated, edit, delete and label notifications are synchronous.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.ViewModel;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Google.Android.Material.TextField;
using AndroidX.Fragment.App;
using Milanor.Building.App.Droid.Components.Common;
using Milanor.Building.App.Droid.Helpers;
using Milanor.Building.App.Model;
using Xamarin.Essentials;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;

namespace Milanor.Building.App.Droid.Components.Structures
{
    public interface IStructureHandler
    {
        Task OnStructureSelected(int structureId);

        void OnStructureUpdated(int structureId);
    }

    public interface IStructureInfoHandler
    {
        void EditStructure();
        void DeleteStructure();
    }

    /// <summary>
    /// Tree selectors pass whole TreeNode values rather than ids.
    /// </summary>
    public interface IStructureSelectorHandler
    {
        void OnItemSelect(TreeNode value);
    }

    /// <summary>
    /// Both members take a TreeNode: one selects it, and the other asks for its children to be
    /// loaded.
    /// </summary>
    public interface IStructureSelectorViewHolderHandler
    {
        void OnStructureSelected(TreeNode value);
        void LoadChildren(TreeNode value);
    }

    public interface IStructureLabelHandler
    {
        void OnStructureLabelsUpdated();
    }
}
