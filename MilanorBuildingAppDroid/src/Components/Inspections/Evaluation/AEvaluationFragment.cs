/*
 * Base fragment for evaluation screens that asks the hosting activity, when it is an
 * IInspectionActivity, to reload its toolbar on start and on destroy.
 */
using Milanor.Building.App.Droid.Components.Common;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
    public abstract class AEvaluationFragment : AAnimatedFragment
    {
        public override void OnStart()
        {
            base.OnStart();
            (Activity as IInspectionActivity)?.ReloadToolbar();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            (Activity as IInspectionActivity)?.ReloadToolbar();
        }
    }
}
