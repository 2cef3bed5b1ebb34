/*
 * Orders contact group keys so that the favorites key "*" comes before any other non-null key,
 * with everything else compared ordinally; without this "#" (0x23) would precede "*" (0x2A), while
 * null still sorts first.
 */
using System;
using System.Collections.Generic;
using Android.OS;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.Common.Extensions;
using Java.Lang;

namespace Milanor.Building.App.Droid.Components.Buildings {
    internal class ContactComparer : IComparer<string> {
        public int Compare(string a, string b) {
            if (a != null && b != null && !a.Equals(b)) {
                if (a.Equals("*")) return -1;
                if (b.Equals("*")) return 1;
            }

            return string.CompareOrdinal(a, b);
        }
    }
}
