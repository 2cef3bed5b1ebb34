// Stand-in for the Android device: starts the app and drives it from standard input, one command a line.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.BottomNavigation;
using Google.Android.Material.Tabs;
using Google.Android.Material.TextField;
using PopupMenu = Android.Widget.PopupMenu;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace AndroidHost
{
    static class Program
    {
        const string Help = "screen | tap ID|\"TEXT\" [N] | longtap ID [N] | type ID [N] TEXT | draw ID [N] | drag ID N M | check ID | select ID N | " +
                            "menu ID|TITLE | dialog positive|negative|neutral|N | popup N|TITLE | back | wait | quit";

        static int Main()
        {
            var output = Console.Out;
            Host.Print = line => { lock (output) output.WriteLine(line); };
            Host.Start(App.Assembly);
            Host.WaitIdle();
            Host.Invoke(Screen);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                if (line == "quit") break;
                Console.WriteLine("> " + line);
                try
                {
                    if (line == "wait")
                    {
                        if (!Host.WaitIdle(120000)) Console.WriteLine("(still busy)");
                        continue;
                    }
                    Host.Invoke(() => Run(line));
                    Host.WaitIdle(10000);
                }
                catch (Exception e)
                {
                    Console.WriteLine("error: " + (e.InnerException ?? e).Message);
                }
            }
            return 0;
        }

        static void Run(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            // A view without an id by its text in quotes: tap "Next".
            if (parts.Length > 1 && parts[1].StartsWith('"'))
            {
                var rest = line.Substring(line.IndexOf('"') + 1);
                var end = rest.IndexOf('"');
                if (end < 0) throw new ArgumentException("no closing quote");
                parts = new[] { parts[0], rest.Substring(0, end) }.Concat(rest.Substring(end + 1).Split(' ', 2, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            }
            var arg = parts.Length > 1 ? parts[1] : null;
            int? n = parts.Length > 2 && int.TryParse(parts[2], out var k) ? k : null;
            switch (parts[0])
            {
                case "screen": Screen(); break;
                case "tap":
                    // "tap TEXT" with spaces names a view by the text it shows.
                    var target = n == null && parts.Length > 2 ? View(line.Substring(4)) : Target(arg, n);
                    // As a touch on the device: a field not yet focused takes the focus (from the one before), not the click.
                    if (target is EditText { Focusable: true, HasFocus: false } && target.RequestFocus()) break;
                    // As a touch on the device: a view that takes no clicks passes it to the view it lies in.
                    while (!target.Clickable && target is not Toolbar && target.Parent is View parent) target = parent;
                    if (target is Toolbar toolbar) toolbar.PerformNavigationClick();
                    else target.PerformClick();
                    break;
                case "longtap": Target(arg, n).PerformLongClick(); break;
                case "type":
                    var text = parts.Length > 2 ? parts[2] : "";
                    // type ID N TEXT: the Nth of the fields that share the id (as in a list's rows).
                    var words = text.Split(' ', 2);
                    var nth = words.Length > 1 && int.TryParse(words[0], out var w) && Same(arg).Count > 1 ? w : (int?)null;
                    var typed = Target(arg, nth);
                    if (nth != null) text = words[1];
                    var field = typed as TextView ?? (typed as TextInputLayout)?.EditText ?? throw new ArgumentException($"{arg} takes no text");
                    field.RequestFocus();
                    field.Text = text;
                    break;
                case "draw": Draw(Target(arg, n)); break;
                case "drag":
                    var positions = parts.Length > 2 ? parts[2].Split(' ') : Array.Empty<string>();
                    if (positions.Length != 2 || !int.TryParse(positions[0], out var from) || !int.TryParse(positions[1], out var to))
                        throw new ArgumentException("drag ID N M");
                    Drag(Target(arg, from), to);
                    break;
                case "check": ((CompoundButton)View(arg)).PerformClick(); break;
                case "select": Select(View(arg), n ?? throw new ArgumentException("select ID N")); break;
                case "menu": Menu(arg); break;
                case "dialog": AnswerDialog(arg); break;
                case "popup":
                    var popup = Host.Popup ?? throw new InvalidOperationException("no popup menu is open");
                    popup.Select(((Menu)popup.Menu).Find(arg) ?? throw new ArgumentException($"no item {arg}"));
                    break;
                case "back": Back(); break;
                default: Console.WriteLine(Help); break;
            }
        }

        #region finding views
        /// <summary>The views on screen: the open dialog's, else the top activity's.</summary>
        static View Root()
        {
            var dialog = Host.TopDialog;
            if (dialog != null) return dialog.ContentView ?? (dialog as AlertDialogBase)?.View;
            return Host.TopActivity?.FindViewById(Android.Resource.Id.Content);
        }

        static string IdName(View v) => v.Id > 0 ? Host.ResourceName("Id", v.Id) : null;

        /// <summary>
        /// The views a user can address: by id name, or, for a text, field or list without an id (views built in code),
        /// as Type#K, the K-th such view of that type on screen (rows of lists excepted: they are listed as rows);
        /// so is a view without an id or a text that takes taps (an icon), in a row too, where InRow tells so.
        /// </summary>
        static IEnumerable<(View View, string Name, bool InRow)> Named(View root)
        {
            var counts = new Dictionary<string, int>();
            var lists = Tree(root).OfType<RecyclerView>().ToList();
            var rows = new HashSet<View>(lists.SelectMany(l => Tree(l).Skip(1)));
            var rowRoots = new HashSet<View>(lists.SelectMany(l => l.Rows));
            foreach (var v in Tree(root))
            {
                var id = IdName(v);
                if (id != null) yield return (v, id, false);
                else if ((v is Toolbar || v is Spinner || v is WebView || v is RecyclerView || Draws(v) || v is TextView t && (t is EditText || !string.IsNullOrEmpty(t.Text))) && !rows.Contains(v)
                         || Taps(v) && !rowRoots.Contains(v))
                {
                    var type = v.GetType().Name;
                    counts[type] = counts.TryGetValue(type, out var k) ? k + 1 : 0;
                    yield return (v, $"{type}#{counts[type]}", rows.Contains(v));
                }
            }
        }

        /// <summary>A view that takes taps and shows no text to be tapped by (an icon button).</summary>
        static bool Taps(View v) => v.Clickable && v is not TextView && !Tree(v).Any(c => c is TextView { Text.Length: > 0 });

        /// <summary>A view that takes the strokes of a finger itself (a drawing pad), so it is named for "draw".</summary>
        static bool Draws(View v) => v is not ViewGroup && v.GetType().GetMethod(nameof(Android.Views.View.OnTouchEvent)).DeclaringType != typeof(Android.Views.View);

        static IEnumerable<View> Tree(View v)
        {
            if (v == null || v.Visibility == ViewStates.Gone) yield break;
            yield return v;
            if (v is ViewPager pager)
            {
                foreach (var c in Tree(pager.CurrentPage)) yield return c;
                yield break;
            }
            if (v is ViewGroup g)
                for (var i = 0; i < g.ChildCount; i++)
                    foreach (var c in Tree(g.GetChildAt(i)))
                        yield return c;
        }

        static View View(string idName)
        {
            idName = idName.Trim('"');
            var root = Root() ?? throw new InvalidOperationException("nothing on screen");
            return Named(root).FirstOrDefault(v => v.Name == idName).View
                   ?? Tree(root).FirstOrDefault(v => v is TextView t && t.Text == idName)
                   ?? Tree(root).OfType<TextInputLayout>().FirstOrDefault(t => t.Hint == idName)
                   ?? throw new ArgumentException($"no view {idName} on screen");
        }

        /// <summary>The view by id, or row N of the list under it; of views that share the id and hold no list, the Nth.</summary>
        static View Target(string idName, int? row)
        {
            idName = idName.Trim('"');
            var view = View(idName);
            if (row == null) return view;
            var rows = Rows(view);
            if (rows == null)
            {
                var same = Same(idName);
                if (row < 0 || row >= same.Count) throw new ArgumentException($"{idName} has no rows and {same.Count} views");
                return same[row.Value];
            }
            if (row < 0 || row >= rows.Count) throw new ArgumentException($"{idName} has {rows.Count} rows");
            return rows[row.Value];
        }

        static List<View> Same(string idName) => Tree(Root()).Where(v => IdName(v) == idName || v.Id <= 0 && v is TextView t && t.Text == idName).ToList();

        static IReadOnlyList<View> Rows(View view) => view switch
        {
            RecyclerView list => list.Rows,
            _ => Tree(view).OfType<RecyclerView>().FirstOrDefault()?.Rows
        };

        static void Select(View view, int n)
        {
            // A spinner without an id is chosen through the tappable row it lies in.
            if (view is not (Spinner or TabLayout or ViewPager or BottomNavigationView))
            {
                while (!view.Clickable && view.Parent is View parent) view = parent;
                view = Tree(view).OfType<Spinner>().FirstOrDefault() ?? view;
            }
            switch (view)
            {
                case Spinner spinner: spinner.SetSelection(n); break;
                case TabLayout tabs: tabs.GetTabAt(n).Select(); break;
                case ViewPager pager: pager.SetCurrentItem(n, false); break;
                case BottomNavigationView nav: nav.Select(nav.Menu.GetItem(n)); break;
                // a label found by its text: the spinner of the view it lies in
                case var _ when Tree(view.Parent as View).OfType<Spinner>().FirstOrDefault() is Spinner held: held.SetSelection(n); break;
                default: throw new ArgumentException("select works on a spinner, tabs, pager or navigation bar");
            }
        }
        #endregion

        /// <summary>A finger drawn across the view, left to right: one stroke.</summary>
        static void Draw(View view)
        {
            var y = view.Height / 2f;
            // All three events carry a down time and event time of 0, unlike a finger on a real
            // device, whose events carry increasing uptime timestamps.
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, y, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Move, view.Width / 2f, y, 0));
            view.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Up, view.Width, y, 0));
        }

        /// <summary>A finger holds the view (a row's drag handle) and lets it go over row M of the list it lies in.</summary>
        static void Drag(View held, int to)
        {
            // Only a Down event is sent, with no Move or Up events after it as a finger on a real
            // device would send; the list's Drop call is what moves the row to position M.
            held.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 0, 0, 0));
            var list = held.Parent as View;
            while (list is not null and not RecyclerView) list = list.Parent as View;
            if (!((list as RecyclerView)?.Drop(to) ?? false)) throw new InvalidOperationException("no row was picked up to drag");
        }

        static void Menu(string key)
        {
            var activity = Host.TopActivity;
            var root = Root();
            foreach (var toolbar in Tree(root).OfType<Toolbar>())
                if (((Menu)toolbar.Menu).Find(key) is IMenuItem item) { toolbar.SelectMenuItem(item); return; }
            foreach (var bar in Tree(root).OfType<ActionMenuView>())
                if (((Menu)bar.Menu).Find(key) is IMenuItem item) { bar.Select(item); return; }
            foreach (var nav in Tree(root).OfType<BottomNavigationView>())
                if (((Menu)nav.Menu).Find(key) is IMenuItem item) { nav.Select(item); return; }
            if (activity != null && ((Menu)activity.OptionsMenu).Find(key) is IMenuItem option) { activity.SelectOptionsItem(option); return; }
            throw new ArgumentException($"no menu item {key}");
        }

        static void AnswerDialog(string answer)
        {
            var dialog = Host.TopDialog as AlertDialogBase ?? throw new InvalidOperationException("no alert is open");
            var which = answer switch
            {
                "positive" => AlertDialogBase.ButtonPositive,
                "negative" => AlertDialogBase.ButtonNegative,
                "neutral" => AlertDialogBase.ButtonNeutral,
                _ => int.TryParse(answer, out var i) ? i : throw new ArgumentException("dialog positive|negative|neutral|N")
            };
            dialog.Click(which);
        }

        static void Back()
        {
            if (Host.Popup != null) { Host.Popup.Dismiss(); return; }
            var dialog = Host.TopDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable) dialog.Cancel();
                return;
            }
            Host.TopActivity?.OnBackPressed();
        }

        #region screen
        static void Screen()
        {
            var activity = Host.TopActivity;
            if (activity == null) { Console.WriteLine("== (no activity)"); return; }
            var fragments = Host.Fragments(activity).Where(f => f.IsAdded).Select(f => f.GetType().Name).ToList();
            Console.WriteLine($"== {activity.GetType().Name}" + (fragments.Count > 0 ? $" [{string.Join(", ", fragments)}]" : ""));
            Views(activity.FindViewById(Android.Resource.Id.Content), "  ");
            var options = ((Menu)activity.OptionsMenu).Items().ToList();
            if (options.Count > 0) Console.WriteLine("  menu: " + string.Join(", ", options));
            foreach (var dialog in Host.Dialogs.Where(d => Host.ActivityOf(d.Context) == activity))
            {
                Console.Write("[dialog]");
                if (dialog is AlertDialogBase alert)
                {
                    if (alert.Title != null) Console.Write($" {alert.Title}");
                    if (alert.Message != null) Console.Write($" \"{alert.Message}\"");
                    Console.WriteLine();
                    if (alert.Items != null)
                        for (var i = 0; i < alert.Items.Count; i++)
                            Console.WriteLine($"  {i} {alert.Items[i]}");
                    foreach (var b in alert.Buttons)
                        Console.WriteLine($"  {(b.Key == AlertDialogBase.ButtonPositive ? "positive" : b.Key == AlertDialogBase.ButtonNegative ? "negative" : "neutral")}: {b.Value}");
                    Views(alert.View, "  ");
                }
                else
                {
                    Console.WriteLine();
                }
                Views(dialog.ContentView, "  ");
            }
            if (Host.Popup != null)
            {
                var items = ((Menu)Host.Popup.Menu).Items().ToList();
                Console.WriteLine("[popup] " + string.Join(", ", items.Select((t, i) => $"{i} {t}")));
            }
        }

        static IEnumerable<string> Items(this Menu menu) =>
            Enumerable.Range(0, menu.Size()).Select(i => (MenuItem)menu.GetItem(i)).Where(i => i.IsVisible)
                .Select(i => (Host.ResourceName("Id", i.ItemId) is string id ? id + " " : "") + $"\"{i.Title}\"" + (i.IsEnabled ? "" : " [disabled]"));

        static void Views(View root, string indent)
        {
            if (root == null) return;
            var named = Named(root).ToList();
            var icons = named.Where(n => n.InRow).ToDictionary(n => n.View, n => n.Name);
            foreach (var (v, id, inRow) in named)
            {
                if (v == root && v.Id == Android.Resource.Id.Content || inRow) continue;
                Console.WriteLine(indent + Describe(v, id));
                var rows = v switch
                {
                    RecyclerView list => list.Rows,
                    _ => null
                };
                if (rows != null)
                    for (var i = 0; i < rows.Count; i++)
                        Console.WriteLine($"{indent}  [{i}] {RowText(rows[i], icons)}");
                if (v is Spinner spinner)
                    for (var i = 0; i < spinner.Items.Count; i++)
                        Console.WriteLine($"{indent}  ({i}) {spinner.Items[i]}" + (i == spinner.SelectedItemPosition ? " *" : ""));
                if (v is Toolbar bar && ((Menu)bar.Menu).Items().ToList() is { Count: > 0 } items)
                    Console.WriteLine($"{indent}  menu: " + string.Join(", ", items));
                if (v is TabLayout tabs)
                    foreach (var tab in tabs.Tabs)
                        Console.WriteLine($"{indent}  ({tab.Position}) {tab.Text ?? string.Join(" ", Tree(tab.CustomView).OfType<TextView>().Select(t => t.Text))}" + (tab.Position == tabs.SelectedTabPosition ? " *" : ""));
            }
        }

        static string Describe(View v, string id)
        {
            var text = v switch
            {
                TextInputLayout layout => $" \"{layout.EditText?.Text}\"" + (layout.Hint != null ? $" ({layout.Hint})" : ""),
                TextView t => $" \"{t.Text}\"" + (t is EditText && t.Hint != null ? $" ({t.Hint})" : ""),
                Toolbar bar => $" \"{bar.Title}\"" + (bar.Subtitle != null ? $" \"{bar.Subtitle}\"" : ""),
                WebView page => $" \"{page.PageText}\"",
                _ => ""
            };
            var state = new List<string>();
            if (v is CompoundButton c) state.Add(c.Checked ? "[x]" : "[ ]");
            if (!v.Enabled) state.Add("[disabled]");
            if (v.Visibility == ViewStates.Invisible) state.Add("[invisible]");
            if (v is TextView { Error: not null } e) state.Add($"[error: {e.Error}]");
            if (v is TextInputLayout { Error: not null } l) state.Add($"[error: {l.Error}]");
            return $"{id} {v.GetType().Name}{text}" + (state.Count > 0 ? " " + string.Join(" ", state) : "");
        }

        /// <summary>The texts shown in a row with the names of its icons among them, and the ids of what can be tapped in it.</summary>
        static string RowText(View row, Dictionary<View, string> icons) =>
            string.Join(" | ", Tree(row).Select(v => v is TextView t && !string.IsNullOrEmpty(t.Text) ? t.Text : icons.GetValueOrDefault(v)).Where(t => t != null))
            + string.Concat(Tree(row).Skip(1).Select(IdName).Where(i => i != null).Distinct().Select(i => " #" + i));
        #endregion
    }
}
