// Stand-in for AndroidX.Core, CardView, ConstraintLayout and VectorDrawable, and Android.Text spans: permissions granted, compat helpers, plain layouts.
using System;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        /// <summary>The device grants every permission.</summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions(permissions, requestCode);
    }
}

namespace AndroidX.Core.Widget
{
    public class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context) : base(context) { }
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public NestedScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected NestedScrollView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public static class ImageViewCompat
    {
        public static void SetImageTintList(ImageView view, Android.Content.Res.ColorStateList tintList) => view.ImageTintList = tintList;
    }

    public static class TextViewCompat
    {
        public static void SetAutoSizeTextTypeUniformWithConfiguration(TextView textView, int autoSizeMinTextSize, int autoSizeMaxTextSize, int autoSizeStepGranularity, int unit) { }
        /// <summary>
        /// Autosizing is ignored in this stub: the setter does nothing and the type always reads
        /// None, while AndroidX reports uniform autosizing once it has been configured.
        /// </summary>
        public static int GetAutoSizeTextType(TextView textView) => (int)AutoSizeTextType.None;
    }
}

namespace AndroidX.CoordinatorLayout.Widget
{
    public class CoordinatorLayout : FrameLayout
    {
        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace AndroidX.CardView.Widget
{
    public class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CardView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public float Radius { get; set; }
        public float CardElevation { get; set; }
        public float MaxCardElevation { get; set; }
        public bool PreventCornerOverlap { get; set; }
        public bool UseCompatPadding { get; set; }
        /// <summary>
        /// The colour is ignored in this stub, while AndroidX CardView paints the card background
        /// with it.
        /// </summary>
        public void SetCardBackgroundColor(Android.Graphics.Color color) { }
    }
}

namespace AndroidX.ConstraintLayout.Widget
{
    public class ConstraintLayout : ViewGroup
    {
        public ConstraintLayout(Context context) : base(context) { }
        public ConstraintLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height) => new LayoutParams(width, height);

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}

namespace AndroidX.VectorDrawable.Graphics.Drawable
{
    public class VectorDrawableCompat : Android.Graphics.Drawables.Drawable
    {
        private VectorDrawableCompat() { }
        /// <summary>
        /// The resource id and theme are ignored in this stub, which returns an empty drawable for
        /// any id, while AndroidX inflates the vector drawable from that resource.
        /// </summary>
        public static VectorDrawableCompat Create(Android.Content.Res.Resources res, int resId, Android.Content.Res.Resources.Theme theme) => new VectorDrawableCompat();
    }
}

namespace Android.Text
{
    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, InclusiveExclusive = 17, InclusiveInclusive = 18 }

    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string _text;
        public SpannableString(string source) => _text = source;
        /// <summary>
        /// Spans are not kept in this stub, so the text shows no colour or links, while Android
        /// applies each span to its range.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags) { }
        public override string ToString() => _text;
    }

    public static class TextUtils
    {
        public enum TruncateAt { Start, Middle, End, Marquee }
    }
}

namespace Android.Text.Style
{
    public class ForegroundColorSpan : Java.Lang.Object
    {
        public ForegroundColorSpan(Android.Graphics.Color color) { }
    }

    public abstract class ClickableSpan : Java.Lang.Object
    {
        public abstract void OnClick(View widget);
        public virtual void UpdateDrawState(TextPaint ds) { }
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }
}

namespace Android.Text.Method
{
    public class LinkMovementMethod : Java.Lang.Object
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}

namespace Android.Views
{
    public abstract class OrientationEventListener : Java.Lang.Object
    {
        public const int OrientationUnknown = -1;
        protected OrientationEventListener(Context context) { }
        public abstract void OnOrientationChanged(int orientation);
    }
}

namespace Android.Hardware.Camera2
{
    public enum ControlAEMode { Off = 0, On = 1, OnAutoFlash = 2, OnAlwaysFlash = 3 }
}

namespace Android.Text
{
    public class TextPaint : Android.Graphics.Paint
    {
        public bool UnderlineText { get; set; }
    }
}

namespace Android.Graphics.Pdf
{
    /// <summary>Pages of A4 size (in points); rendering leaves the blank placeholder bitmap as it is.</summary>
    public class PdfRenderer : Java.Lang.Object
    {
        internal PdfRenderer(int pageCount) => PageCount = pageCount;
        public int PageCount { get; }
        /// <summary>
        /// Any index opens a page in this stub, while Android's PdfRenderer throws for an index
        /// outside the page count or while another page is still open.
        /// </summary>
        public Page OpenPage(int index) => new Page();

        public sealed class Page : Java.Lang.Object
        {
            public int Width => 595;
            public int Height => 842;
            public void Render(Bitmap destination, Rect destClip, Matrix transform, PdfRenderMode renderMode) { }
            public void Close() { }
        }
    }
}

namespace Android.Provider
{
    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                public static Net.Uri ExternalContentUri { get; } = Net.Uri.Parse("content://media/external/images/media");
            }
        }
    }
}

namespace Android.Renderscripts
{
    /// <summary>Image scripts over the blank placeholder pictures: nothing to compute, so each call leaves the pixels as they are.</summary>
    public class RenderScript : Java.Lang.Object
    {
        public static RenderScript Create(Context context) => new RenderScript();
        public static void ReleaseAllContexts() { }
        public RSMessageHandler MessageHandler { get; set; }
        public class RSMessageHandler : Java.Lang.Object { }
    }

    public class RSRuntimeException : Java.Lang.RuntimeException
    {
        public RSRuntimeException(string message) : base(message) { }
    }

    [Flags]
    public enum AllocationUsage { Script = 1 }

    public class Type : Java.Lang.Object { }

    public class Allocation : Java.Lang.Object
    {
        public enum MipmapControl { MipmapNone = 0 }
        public Type Type { get; } = new Type();
        public static Allocation CreateFromBitmap(RenderScript rs, Android.Graphics.Bitmap b, MipmapControl mips, AllocationUsage usage) => new Allocation();
        public static Allocation CreateTyped(RenderScript rs, Type type) => new Allocation();
        public void CopyTo(Android.Graphics.Bitmap b) { }
        public void Destroy() { }
    }

    public class Element : Java.Lang.Object
    {
        public static Element U8_4(RenderScript rs) => new Element();
    }

    public class ScriptIntrinsicBlur : Java.Lang.Object
    {
        public static ScriptIntrinsicBlur Create(RenderScript rs, Element e) => new ScriptIntrinsicBlur();
        public void SetInput(Allocation ain) { }
        public void SetRadius(float radius) { }
        public void ForEach(Allocation aout) { }
        public void Destroy() { }
    }
}
