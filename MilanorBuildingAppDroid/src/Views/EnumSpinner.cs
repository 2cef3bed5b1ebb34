using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Milanor.Building.Common;
using Milanor.Building.Common.Translations;

namespace Milanor.Building.App.Droid.Views
{
    /// <summary>
    /// Spinner filled with every value of T, labelled by enum translation.
    /// </summary>
    class EnumSpinner<T> : ItemSpinner<T>
        where T : struct
    {
        public EnumSpinner(Context context) : base(context)
        {
            Initialize();
        }

        public EnumSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public EnumSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        void Initialize()
        {
            // Runs in every constructor so the items are set before first use; each value once,
            // as an alias (a second name of a value) would list it twice.
            Items = GetList(Enum.GetValues(typeof(T)).Cast<T>().Distinct());
        }

        static List<ListItem<T>> GetList(IEnumerable<T> values)
        {
            List<ListItem<T>> items = values.Select(value => new ListItem<T>
            {
                Label = EnumTranslations.GetTranslation(value),
                Value = value
            }).ToList();
            return items;
        }
    }
}
