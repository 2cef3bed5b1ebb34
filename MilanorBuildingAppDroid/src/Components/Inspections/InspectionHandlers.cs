/*
 * Gathers small contracts for inspection screens: a toolbar reload, mandatory checkpoint selection
 * by structure id or template node id, summary and tree node events, and a check click carrying a
 * structure id.
 */
using System;
using Android.Views;
using Milanor.Building.App.Model;

namespace Milanor.Building.App.Droid.Components.Inspections
{
    public interface IInspectionActivity
    {
        void ReloadToolbar();
    }

    public interface IInspectionDetailFragment
    {
        /// <summary>
        /// Held through a WeakReference, so the fragment's reference alone does not keep the
        /// handler reachable.
        /// </summary>
        WeakReference<InspectionDetailHandler> Handler { get; set; }
    }

    public interface IMandatoryCheckPointHandler
    {
        void SelectMandatoryCheckPointStructure(int structureId);

        void SelectMandatoryCheckPointChecklistNode(int templateChecklistNodeId);
    }

    public interface ISummaryHandler
    {
        void OnSummaryUpdated();
    }

    /// <summary>
    /// The two tree node interfaces are internal, so only this assembly can implement them.
    /// </summary>
    internal interface ITreeNodeDetailHandler
    {
        void OnTreeNodeDetailsSelected(TreeNode treeNode);

        void OnTreeNodeActionsSelected(TreeNode treeNode, View anchorView);
    }

    internal interface ITreeNodeSelectionHandler
    {
        void OnTreeNodeSelected(TreeNode treeNode);
    }

    public interface InspectionDetailHandler
    {
        void OnCheckClicked(int structureId);
    }

    /// <summary>
    /// Explicit values fix each option's integer form, so reordering the members does not change
    /// it.
    /// </summary>
    public enum InspectionOptionType
    {
        CancelInspection = 0,
        ContinueInspection = 1,
        FinishInspection = 2
    }
}
