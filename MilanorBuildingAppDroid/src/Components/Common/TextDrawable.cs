using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;

namespace Milanor.Building.App.Droid.Components.Common
{
    /// <summary>
    /// A filled shape with a short text centred on it, such as a contact's initials on a coloured
    /// circle. Made through <see cref="Builder"/>.
    /// </summary>
    public class TextDrawable : ShapeDrawable
    {
        private readonly Paint _textPaint;

        public string Text { get; }

        private TextDrawable(Shape shape, string text, Color color) : base(shape)
        {
            Text = text ?? string.Empty;

            Paint.Color = color;
            Paint.Flags = PaintFlags.AntiAlias;

            _textPaint = new Paint
            {
                Color = Color.White,
                Flags = PaintFlags.AntiAlias,
                TextAlign = Paint.Align.Center
            };
        }

        public static TextDrawableBuilder Builder()
        {
            return new TextDrawableBuilder();
        }

        /// <summary>
        /// Draws the shape, then the text at half the height of the shape, centred both ways.
        /// </summary>
        public override void Draw(Canvas canvas)
        {
            base.Draw(canvas);

            var width = Bounds.Right - Bounds.Left;
            var height = Bounds.Bottom - Bounds.Top;
            _textPaint.TextSize = Math.Min(width, height) / 2f;

            var x = Bounds.Left + width / 2f;
            // The baseline sits below the centre by half the text's ascent and descent together.
            var y = Bounds.Top + height / 2f - (_textPaint.Descent() + _textPaint.Ascent()) / 2f;
            canvas.DrawText(Text, x, y, _textPaint);
        }

        public class TextDrawableBuilder
        {
            /// <summary>
            /// A circle in the given colour with the text on it.
            /// </summary>
            public TextDrawable BuildRound(string text, Color color)
            {
                return new TextDrawable(new OvalShape(), text, color);
            }
        }
    }
}
