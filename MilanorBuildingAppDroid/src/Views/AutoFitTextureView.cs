/*
 * Sizes a TextureView to match an aspect ratio given through SetAspectRatio, and uses the plain
 * measured size until both ratio parts are nonzero. The ratio fields and the square flag are the
 * state shared between SetAspectRatio and OnMeasure. Changing the ratio calls RequestLayout, so
 * the next measure pass picks it up. OnMeasure treats the preview as landscape or portrait by
 * comparing the spec width and height. In square mode it also applies a scale matrix from
 * SquareTransform to the content, so the image is squeezed rather than cropped.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Milanor.Building.App.Droid.Views
{
    public class AutoFitTextureView : TextureView
    {
        private int _ratioHeight;

        private int _ratioWidth;

        private bool _squarePreview = false;

        public AutoFitTextureView(Context context) : this(context, null)
        {
        }

        public AutoFitTextureView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public AutoFitTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs,
            defStyle)
        {
        }

        public void SetAspectRatio(int width, int height, bool squarePreview)
        {
            // Negative sizes are ignored. An unchanged width and height return early before
            // _squarePreview is stored, so a call that only flips squarePreview has no effect.
            if (width < 0 || height < 0) return;
            if (_ratioWidth == width && _ratioHeight == height) return;
            _ratioWidth = width;
            _ratioHeight = height;
            _squarePreview = squarePreview;
            RequestLayout();
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            var width = MeasureSpec.GetSize(widthMeasureSpec);
            var height = MeasureSpec.GetSize(heightMeasureSpec);
            // 1.33 stands in for 4:3. The portrait square branch sizes from the view's current
            // Height, taken from the previous layout, rather than from the spec. For example,
            // Height 600 gives newWidth 600 and newHeight round(798.0) = 798.
            double ratio = 1.33; // 4 / 3;
            var newWidth = Height;
            var newHeight = (int) Java.Lang.Math.Round(Height*ratio);
            //If aspect ratio is not set then just use measured value
            if (_ratioWidth == 0 || _ratioHeight == 0)
            {
                SetMeasuredDimension(width, height);
            }
            else
            {
                if (width > height)
                    //Camera preview is landscape
                {
                    if (_squarePreview)
                    {
                        // Landscape square: the view is measured height by height, and the matrix
                        // compresses the content along its wider axis.
                        SetTransform(SquareTransform(width, height));
                        SetMeasuredDimension(height, height);
                    }
                    else
                    {
                        // Width follows height with integer math, multiplied before dividing:
                        // height 720 at ratio 4:3 gives 720*4/3 = 960, so the view is 960x720.
                        SetMeasuredDimension(height*_ratioWidth/_ratioHeight, height);
                    }
                }
                else
                    //Camera preview is portrait
                {
                    if (_squarePreview)
                    {
                        SetTransform(SquareTransform(Height, newHeight));
                        SetMeasuredDimension(newWidth, newHeight);
                    }
                    else
                    {
                        // Height follows width: width 1080 at ratio 4:3 gives 1080*3/4 = 810.
                        SetMeasuredDimension(width, width*_ratioHeight/_ratioWidth);
                    }
                }
            }
        }

        /// <summary>
        /// Scales about the view centre (integer halves of the size) by ratioHeight/ratioWidth,
        /// which is 0.75 for 4:3. A view that is taller than it is wide scales y; otherwise x is
        /// scaled.
        /// </summary>
        private Matrix SquareTransform(int viewWidth, int viewHeight)
        {
            Matrix matrix = new Matrix();
            if (viewWidth < viewHeight)
            {
                matrix.SetScale(1, (_ratioHeight/(float) _ratioWidth), viewWidth/2, viewHeight/2);
            }
            else
            {
                matrix.SetScale((_ratioHeight/(float) _ratioWidth), 1, viewWidth/2, viewHeight/2);
            }

            return matrix;
        }
    }
}
