/*
 * Base fragment that resolves its BaseViewModel-derived view model from the IoC container in the
 * constructor, before any lifecycle callback.
 */
using Milanor.Building.App.ViewModel;
using AndroidX.Fragment.App;

namespace Milanor.Building.App.Droid.Components.Base
{
    public abstract class FragmentBase<T> : Fragment where T : BaseViewModel
    {
        protected T ViewModel { get; private set; }

        protected FragmentBase()
        {
            ViewModel = IocConfig.Resolve<T>();
        }
    }
}
