/*
 * Shows characteristic categories as a flat RecyclerView list of header strings, each followed by
 * its characteristics. Each characteristic appears as a drop-down of template values plus an
 * "Other" entry. SetCharacteristicCategories flattens the categories on a background task and
 * stores the list. GetItemViewType and OnBindViewHolder then pick a header or a characteristic row
 * by the runtime type of each entry. Selections go from the row holder to the
 * ICharacteristicEditHandler held weakly in Handler, and choosing "Other" opens a text input
 * dialog whose confirmed text goes to the same handler.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using Milanor.Building.App.Droid.Views;
using Milanor.Building.App.Model;
using Milanor.Building.App.Model.Table.Template;
using Milanor.Building.Common;
using Milanor.Building.Common.Extensions;
using Milanor.Building.Common.Translations;
using Java.Lang;
using String = Java.Lang.String;

namespace Milanor.Building.App.Droid.Components.Characteristics
{
    class CharacteristicsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Mixed list: a string is a category label and a CharacteristicDetail is a row. It stays
        /// null until the first SetCharacteristicCategories.
        /// </summary>
        private List<object> _objects;
        private const int CharacteristicCategoryViewType = 0;
        private const int CharacteristicViewType = 1;

        public async Task SetCharacteristicCategories(List<CharacteristicCategoryDetail> characteristicCategories)
        {
            // Flattening runs off the UI thread; categories A with two items and B with one give
            // [A, a1, a2, B, b1].
            var objects = await Task.Run(() =>
            {
                var list = new List<object>();

                foreach (var characteristicCategory in characteristicCategories)
                {
                    list.Add(characteristicCategory.TemplateCharacteristicCategoryLabel);
                    list.AddRange(characteristicCategory.Characteristics);
                }

                return list;
            });

            // Only the list is replaced; this method does not notify the adapter that the data
            // changed.
            _objects = objects;
        }

        /// <summary>
        /// Read when each holder is created, so holders made before a change keep the earlier
        /// reference.
        /// </summary>
        public System.WeakReference<ICharacteristicEditHandler> Handler { get; set; }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _objects[position];

            if (item is string categoryViewData)
            {
                var categoryHolder = (CharacteristicCategoryViewHolder)holder;
                categoryHolder.Load(categoryViewData);
            }
            else if (item is CharacteristicDetail characteristic)
            {
                var characteristicHolder = (CharacteristicViewHolder)holder;
                characteristicHolder.Load(characteristic);
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == CharacteristicCategoryViewType)
            {
                return new CharacteristicCategoryViewHolder(parent);
            }
            else if (viewType == CharacteristicViewType)
            {
                // Each characteristic holder receives the adapter's current handler reference.
                return new CharacteristicViewHolder(parent)
                {
                    Handler = Handler
                };
            }
            else
                throw new System.Exception("Unknown View Type at CharacteristicsAdapter.");
        }

        public override int GetItemViewType(int position)
        {
            var item = _objects[position];

            if (item is string) return CharacteristicCategoryViewType;
            else if (item is CharacteristicDetail) return CharacteristicViewType;
            else throw new System.Exception("Unknown Item Type at CheckPointGroupAdapter.");
        }

        /// <summary>
        /// Reports zero before any data is set, so the list renders empty instead of indexing the
        /// null list.
        /// </summary>
        public override int ItemCount => _objects?.Count ?? 0;
    }

    /// <summary>
    /// Header row: a SubTitleView created in code that shows the category label.
    /// </summary>
    public class CharacteristicCategoryViewHolder : RecyclerView.ViewHolder
    {
        public CharacteristicCategoryViewHolder(ViewGroup parent) : base(new SubTitleView(parent.Context))
        {
        }

        public void Load(string category)
        {
            ((SubTitleView)ItemView).Text = category;
        }
    }

    /// <summary>
    /// Row for one characteristic; it acts as the drop-down callback for its own view.
    /// </summary>
    class CharacteristicViewHolder : RecyclerView.ViewHolder, IDropDownHandler<int?>
    {
        private CharacteristicDetail _characteristicDetail;
        public System.WeakReference<ICharacteristicEditHandler> Handler { get; set; }

        /// <summary>
        /// The view keeps only a weak reference to this holder as its drop-down handler.
        /// </summary>
        public CharacteristicViewHolder(ViewGroup parent) : base(GetView(parent.Context))
        {
            ((DropDownLabelView<int?>)ItemView).DropDownHandler = new System.WeakReference<IDropDownHandler<int?>>(this);
        }

        private static Android.Views.View GetView(Android.Content.Context context)
        {
            return new DropDownLabelView<int?>(context)
            {
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent)
            };
        }

        public void Load(CharacteristicDetail characteristic)
        {
            _characteristicDetail = characteristic;

            var view = (DropDownLabelView<int?>)ItemView;

            // Hint animation stays off while the values are filled in and is switched back on at
            // the end.
            view.HintAnimationEnabled = false;

            var list = characteristic.TemplateValues.Select(v => new ListItem<int?>() { Label = v.Label, Value = v.Id }).ToList();

            // Appended entry with no Value, so its id is null; selecting it leads to the free-text
            // branch of OnValueSelected.
            list.Add(new ListItem<int?>() { Label = Localization.Other });

            view.ListItems = list;

            view.SelectedValue = characteristic.SelectedValue?.Id;

            // The text comes from GetValueAsString, not from the selected list item.
            view.InputView.Text = characteristic.GetValueAsString();

            view.Hint = characteristic.TemplateCharactericLabel;

            view.HintAnimationEnabled = true;
        }

        public void OnValueSelected(int? valueId, Android.Views.View view)
        {
            // SingleOrDefault throws if two template values share the id. A selection with no
            // matching template value, such as the "Other" entry, opens the input dialog.
            var characteristicValue = _characteristicDetail.TemplateValues.SingleOrDefault(v => v.Id == valueId);

            if (characteristicValue != null)
                Handler?.TryGetTarget()?.SetValue(_characteristicDetail, characteristicValue);
            else
            {
                var builder = new InputDialog(ItemView.Context);

                builder.SetAutoFocus(true)
                    .SetType(Android.Text.InputTypes.TextFlagCapSentences)
                    .SetHint(Localization.Value)
                    .SetTitle(_characteristicDetail.TemplateCharactericLabel)
                .SetPositiveButton(Localization.OK, (sender, args) =>
                {
                    // The text is read from the builder when OK is pressed and passed to SetValue
                    // as a string.
                    Handler?.TryGetTarget()?.SetValue(_characteristicDetail, builder.Text);
                })
                .SetNegativeButton(Localization.Cancel, (Android.Content.IDialogInterfaceOnClickListener)null);

                var dialog = builder.Create();
                // Requests that the soft keyboard be shown when the dialog opens.
                dialog.Window.SetSoftInputMode(Android.Views.SoftInput.StateVisible);
                dialog.Show();
            }
        }
    }
}
