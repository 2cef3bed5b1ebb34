// Stand-in for Android.Graphics.Drawables.ShapeDrawable, Android.Graphics.Drawables.Shapes (Shape, OvalShape) and Android.Graphics.Pdf.PdfRenderMode: what the app's TextDrawable and PdfListAdapter use; the device has no screen, so shapes draw nothing.

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
        public abstract void Draw(Canvas canvas, Paint paint);
    }

    public class OvalShape : Shape
    {
        public override void Draw(Canvas canvas, Paint paint) { }
    }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A shape filled with its paint's colour over its bounds.</summary>
    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable(Shapes.Shape s) => Shape = s;

        public Shapes.Shape Shape { get; set; }
        public Paint Paint { get; } = new Paint();
        public Rect Bounds { get; } = new Rect();

        public virtual void Draw(Canvas canvas) => Shape?.Draw(canvas, Paint);
    }
}

namespace Android.Graphics.Pdf
{
    public enum PdfRenderMode { ForDisplay = 1, ForPrint = 2 }
}
