/*
 * Shows a list of issues in a RecyclerView, one row per issue. The adapter hands each row holder a
 * weakly held handler. On bind, the holder builds a colored title and action list from the issue's
 * concrete type, colors the icon and text by status and urgency, and reports taps back through
 * that handler. The Span class holds color spans until the action text is fully built. A separate
 * vertical layout wraps a multiline, sentence-capitalized text input under the observation hint.
 */
using Android.Text;
using Android.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.Interfaces;
using Milanor.Building.App.Model;
using Milanor.Building.Common.Enums;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Model;
using Milanor.Building.Common.Model.Maintenance;
using Milanor.Building.Common.Rules.Business;
using Milanor.Building.Common.Translations;
using Milanor.Common.Enums;
using Ch = Milanor.Building.Common.Model.Report;
using static Android.Widget.TextView;
using Milanor.Building.App.Droid.Views;
using Android.Widget;
using Android.Content;
using Android.Util;
using static Android.Widget.FrameLayout;

namespace Milanor.Building.App.Droid.Components.Inspections.Evaluation
{
class IssueListAdapter : RecyclerView.Adapter
{
public List<IIssue> Issues { get; set; }
/// <summary>
/// The weak reference is copied into every holder this adapter creates, so rows do not keep the
/// handler alive.
/// </summary>
public WeakReference<IIssueHandler> Handler { get; set; }
 
public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
{
var issue = Issues[position];
// The cast relies on OnCreateViewHolder returning only IssueViewHolder instances.
var issueHolder = (IssueViewHolder)holder;
// Assigning Issue runs LoadView, which overwrites every field of the row, so a recycled holder
// shows no data from its previous issue.
issueHolder.Issue = issue;
}
 
public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
{
// This adapter never sets InspectionId on the holder, so rows it creates never take the
// different-inspection coloring.
return new IssueViewHolder(parent) { IssueViewHolderEventHandler = Handler };
}
 
/// <summary>
/// A null list counts as zero rows, so binding is never requested for it.
/// </summary>
public override int ItemCount => Issues?.Count ?? 0;
}
 
public class ObservationDescriptionView : LinearLayout
{
public FrameLayout DescriptionWrapper { get; private set; }
 
public EditText DescriptionView { get; private set; }
 
public ObservationDescriptionView(Context context) : base(context)
{
Initialize();
}
 
public ObservationDescriptionView(Context context, IAttributeSet attrs) : base(context, attrs)
{
Initialize();
}
 
public ObservationDescriptionView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
{
Initialize();
}
 
private void Initialize()
{
 
Orientation = Android.Widget.Orientation.Vertical;
 
LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
 
DescriptionWrapper = new FrameLayout(Context)
{
LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
};
 
#region Description
 
var descriptionContainer = new CenteredTextInputLayout(Context)
{
Hint = Localization.Observation
};
 
var descriptionInput = new CenteredTextInputEditText(Context) { InputType = Android.Text.InputTypes.TextFlagCapSentences };
 
DescriptionView = descriptionInput;
descriptionContainer.AddView(descriptionInput);
// The input is created first and given to DescriptionView, so the length, line and IME settings
// below act on the view already added to the container.
DescriptionView.SetMaxLength();
// Multiline input with no IME action lets the description wrap across lines.
DescriptionView.SetSingleLine(false);
DescriptionView.ImeOptions = Android.Views.InputMethods.ImeAction.None;
 
descriptionContainer.SetPadding(0, Resources.PaddingSmall(), 0, 0);
 
DescriptionWrapper.AddView(descriptionContainer);
 
#endregion
 
AddView(DescriptionWrapper);
}
}
 
class IssueViewHolder : RecyclerView.ViewHolder, Android.Views.View.IOnClickListener
{
private readonly ImageView _iconImage;
private readonly TextView _labelView;
private readonly TextView _descriptionView;
private readonly TextView _actionView;
private readonly TextView _dateView;
/// <summary>
/// Kept from the last LoadView so OnClick can report the bound issue's id.
/// </summary>
private int _issueId;
 
private Android.Graphics.Color UrgentColor => ItemView.Context.GetColorCompat(Resource.Color.colorTextRed);
 
private Android.Graphics.Color FinishedColor => ItemView.Context.GetColorCompat(Resource.Color.colorTextActionFinished);
 
public WeakReference<IIssueHandler> IssueViewHolderEventHandler { get; set; }
 
/// <summary>
/// Write-only, because setting it just renders the issue.
/// </summary>
public IIssue Issue { set => LoadView(value); }
 
public int? InspectionId { get; set; }
 
public IssueViewHolder(ViewGroup parent) : base(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_choice, parent, false))
{
_iconImage = ItemView.FindViewById<ImageView>(Resource.Id.observation_icon_image);
_labelView = ItemView.FindViewById<TextView>(Resource.Id.title);
_descriptionView = ItemView.FindViewById<TextView>(Resource.Id.description);
_actionView = ItemView.FindViewById<TextView>(Resource.Id.action);
_dateView = ItemView.FindViewById<TextView>(Resource.Id.date);
 
ItemView.SetOnClickListener(this);
}
 
public void LoadView(IIssue issue)
{
// Id must have a value, because Value on an empty nullable throws.
_issueId = issue.Id.Value;
 
var isRepaired = issue.Status == IssueStatus.Repaired;
var isCovered = issue.Status == IssueStatus.Covered;
var isFinished = isRepaired || isCovered;
 
_iconImage.SetImageResource(issue.Category.GetIconResource());
 
string template = null;
string element = null;
List<IAction> actions = null;
bool includedInReport = false;
 
// Only these two types supply checkpoint, element, actions and report inclusion; any other IIssue
// keeps the nulls and false, so it gets a plain title and no action list.
if (issue is IssueSummary issueSummary)
{
template = issueSummary.CheckpointLabel;
element = issueSummary.ElementLabel;
actions = issueSummary.Actions.Cast<IAction>().ToList();
includedInReport = issueSummary.IncludedInReport;
}
else if (issue is Ch.ReportDetailedIssue detailedIssue)
{
template = detailedIssue.TemplateCheckPointLabel;
element = detailedIssue.ElementStructureLabel;
actions = detailedIssue.Actions.Cast<IAction>().ToList();
includedInReport = detailedIssue.IncludedInReport;
}
 
 
// Falls back to the translated type, then the translated category, when there is no title.
var title = issue.Title ?? (issue.Type.HasValue ? EnumTranslations.GetTranslation(issue.Type.Value) : EnumTranslations.GetTranslation(issue.Category));
var cutTitle = template ?? "";
cutTitle += !string.IsNullOrEmpty(template) && !string.IsNullOrEmpty(element) ? " | " : "";
cutTitle += element;
 
// Example: title "Leak", template "Roof", element "Gutter" gives "Leak - Roof | Gutter". The span
// below starts at 4, the title length, so only " - Roof | Gutter" is drawn in the finished color.
var text = title + (string.IsNullOrEmpty(cutTitle) ? "" : $" - {cutTitle}");
 
var titleWithColoredText = new SpannableString(text);
 
if(!string.IsNullOrEmpty(cutTitle))
titleWithColoredText.SetSpan(new Android.Text.Style.ForegroundColorSpan(ItemView.Context.GetColorCompat(Resource.Color.colorTextActionFinished)), title.Length, text.Length, SpanTypes.ExclusiveExclusive);
 
_labelView.SetText(titleWithColoredText, BufferType.Spannable);
 
//Action
var actionText = "";
 
// A finished issue shows its translated status and skips the action list. Otherwise the text is
// cleared, so HideIfEmpty hides the view unless actions fill it.
_actionView.Text = isFinished ? EnumTranslations.GetTranslation(issue.Status) : null;
 
if (isFinished == false && actions?.Any() == true)
{
//Mostrar acciones
List<Span> spans = new List<Span>();
for (int i = 0; i < actions.Count; i++)
{
var action = actions[i];
var translatedActionType = EnumTranslations.GetTranslation(action.Type);
 
// Example: "Repair" (finished) then "Clean" (urgent) gives "Repair, Clean", with spans [0,6) and
// [8,13). When an action is both finished and urgent, the finished color wins.
var startIndex = actionText.Length;
actionText += translatedActionType;
var endIndex = actionText.Length;
 
if (ActionBusinessRules.IsFinished(action.Status))
spans.Add(new Span(new Android.Text.Style.ForegroundColorSpan(FinishedColor), startIndex, endIndex, SpanTypes.ExclusiveExclusive));
else if (ActionBusinessRules.IsUrgent(action.Urgency))
spans.Add(new Span(new Android.Text.Style.ForegroundColorSpan(UrgentColor), startIndex, endIndex, SpanTypes.ExclusiveExclusive));
 
if (i < actions.Count - 1)
actionText += ", ";
}
 
// The spans are applied only once the whole comma-joined string exists, because the
// SpannableString is created from the final text.
var actionSpannableText = new Android.Text.SpannableString(actionText);
foreach (var span in spans)
{
actionSpannableText.SetSpan(span.Value, span.StartIndex, span.EndIndex, span.SpanType);
}
 
_actionView.SetText(actionSpannableText, BufferType.Spannable);
}
 
_actionView.HideIfEmpty();
 
_descriptionView.Text = issue.Description ?? "";
_descriptionView.HideIfEmpty();
// The "d" format prints the short date pattern of the current culture.
_dateView.Text = issue.ObservationDate.ToString("d");
 
// Issues not included in the report and taken in another inspection are greyed out like finished
// ones.
var differentInspection = includedInReport == false && InspectionId != null && issue.InspectionId != InspectionId;
var hasUrgency = issue.Urgency.HasValue || actions?.Any(a => a.Urgency.HasValue) == true;
// Color precedence for the icon is finished or other inspection, then urgency on the issue or any
// action, then the default filter.
_iconImage.SetColorFilter(ItemView.Context.GetColorCompat(isFinished || differentInspection ? Resource.Color.colorTextActionFinished : hasUrgency ? Resource.Color.colorUrgentIconFilter : Resource.Color.colorIconFilter));
_labelView.SetTextColor(ItemView.Context.GetColorCompat(isFinished || differentInspection ? Resource.Color.colorTextActionFinished : Resource.Color.colorIconFilter));
_labelView.Enabled = !isFinished;
_descriptionView.Enabled = !isFinished;
_dateView.Enabled = !isFinished;
_actionView.Enabled = !isFinished;
}
 
public void OnClick(Android.Views.View v)
{
// The handler may already be collected, in which case the tap does nothing.
if (v == ItemView)
IssueViewHolderEventHandler?.TryGetTarget()?.SelectIssue(_issueId, false);
}
}
 
/// <summary>
/// Holds a span object and its range so it can be applied after the text it covers is complete.
/// </summary>
class Span
{
public Span(Java.Lang.Object value, int startIndex, int endIndex, SpanTypes spanType)
{
Value = value;
StartIndex = startIndex;
EndIndex = endIndex;
SpanType = spanType;
}
 
public Span() { }
 
public Java.Lang.Object Value { get; set; }
 
public int StartIndex { get; set; }
 
public int EndIndex { get; set; }
 
public SpanTypes SpanType { get; set; }
}
}
