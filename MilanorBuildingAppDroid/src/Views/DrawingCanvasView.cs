/*
 * Freehand drawing surface that records each touch gesture as a stroke and replays all strokes on
 * every redraw. A press creates a DrawingCanvasData snapshot of the current mode, color and
 * weight. Moves extend its Path, and a release moves it into _completedDrawings. OnDraw paints the
 * background, then the completed strokes in order, then the one in progress. Undo drops the newest
 * completed stroke, ClearAll drops them all, and TouchChangedWeak reports when touching starts and
 * ends.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Milanor.Building.App.Droid.Extensions;
using Milanor.Building.App.Droid.WeakEvents;
using Milanor.Building.App.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Milanor.Building.App.Droid.Views
{
    public class DrawingCanvasView : View
    {
        /// <summary>
        /// These are read only when a stroke starts, so changing them mid-stroke affects the next
        /// stroke.
        /// </summary>
        public DrawingMode DrawingMode { get; set; } = DrawingMode.Pencil;
        public StrokeColor StrokeColor { get; set; } = StrokeColor.BLACK;
        public StrokeWeight StrokeWeight { get; set; } = StrokeWeight.SMALL;
        /// <summary>
        /// When false, OnDraw fills the whole view white under the strokes.
        /// </summary>
        public bool TransparentBackground { get; set; } = true;

        /// <summary>
        /// Handlers are kept by the WeakEventManager rather than a plain delegate field; the event
        /// is raised with true when a stroke starts and false when it ends or is cancelled.
        /// </summary>
        public event EventHandler<bool> TouchChangedWeak
        {
            add => _touchChangedWeakEventHandler.AddEventHandler(value);
            remove => _touchChangedWeakEventHandler.RemoveEventHandler(value);
        }

        private readonly List<DrawingCanvasData> _completedDrawings = new List<DrawingCanvasData>();
        private DrawingCanvasData _inProgressDrawingData = null;

        private readonly Paint _paint = new Paint();

        private readonly WeakEventManager<bool> _touchChangedWeakEventHandler = new WeakEventManager<bool>();

        public DrawingCanvasView(Context context) : base(context)
        {
            Initialize();
        }

        public DrawingCanvasView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        void Initialize()
        {
            //NOTE: This is required for the eraser to work as expected as well as any transparency handling.
            //      We should not remove this.
            //      If this needs more performance we could look at SweepGradiant: https://stackoverflow.com/a/19477860
            SetLayerType(LayerType.Software, null);
        }

        /// <summary>
        /// Counts completed entries of any mode; a stroke still under the finger does not count.
        /// </summary>
        public bool IsSomethingDrawn => _completedDrawings.Any();

        public void ClearAll()
        {
            _completedDrawings.Clear();
            Invalidate();
        }

        public void Undo()
        {
            DrawingCanvasData lastItem = _completedDrawings.LastOrDefault();
            if (lastItem == null) 
                return;

            _completedDrawings.Remove(lastItem);
            Invalidate();
        }

        public override bool OnTouchEvent(MotionEvent args)
        {
            // ActionMasked strips the pointer index bits, so a second finger arrives as
            // PointerDown or PointerUp.
            switch (args.ActionMasked)
            {
                case MotionEventActions.Down:
                // A second finger starts a fresh stroke that replaces the one in progress without
                // committing it; coordinates always come from pointer 0, not from the finger that
                // went down.
                case MotionEventActions.PointerDown:
                    OnTouchChanged(true);

                    DrawingCanvasData inProgressDrawingData = new DrawingCanvasData
                    {
                        DrawingMode = DrawingMode,
                        StrokeColor = StrokeColor,
                        StrokeWeight = StrokeWeight,
                    };
                    // Only Pencil and Eraser record points; other modes get an entry with an empty
                    // Path, which OnDraw skips.
                    switch (inProgressDrawingData.DrawingMode)
                    {
                        case DrawingMode.Pencil:
                        case DrawingMode.Eraser:
                            inProgressDrawingData.Path.MoveTo(args.GetX(0), args.GetY(0));
                            break;
                    }
                    _inProgressDrawingData = inProgressDrawingData;
                    break;

                case MotionEventActions.Move:
                    switch (_inProgressDrawingData?.DrawingMode)
                    {
                        case DrawingMode.Pencil:
                        case DrawingMode.Eraser:
                            _inProgressDrawingData.Path.LineTo(args.GetX(0), args.GetY(0));
                            break;
                    }
                    break;

                case MotionEventActions.Up:
                case MotionEventActions.PointerUp:
                    // The release point closes the path, so a tap with no Move gives a zero-length
                    // segment that the round cap in OnDraw renders as a dot.
                    switch (_inProgressDrawingData?.DrawingMode)
                    {
                        case DrawingMode.Pencil:
                        case DrawingMode.Eraser:
                            _inProgressDrawingData.Path.LineTo(args.GetX(0), args.GetY(0));
                            break;
                    }

                    // Null when Up arrives with no stroke in progress, as after Cancel.
                    if(_inProgressDrawingData != null)
                    {
                        _completedDrawings.Add(_inProgressDrawingData);
                        _inProgressDrawingData = null;
                    }
                    OnTouchChanged(false);
                    break;

                case MotionEventActions.Cancel:
                    _inProgressDrawingData = null;
                    OnTouchChanged(false);
                    break;
            }

            // Redraws after every event so the in-progress stroke is visible; returning true
            // claims the gesture so Move and Up keep arriving.
            Invalidate();
            return true;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            
            // The shared Paint is reconfigured on each pass: a fill for the background first, then
            // stroke settings for the paths.
            _paint.SetStyle(Paint.Style.Fill);
            _paint.Color = TransparentBackground ? Color.Transparent : Color.White;
            canvas.DrawPaint(_paint);

            _paint.SetStyle(Paint.Style.Stroke);
            _paint.StrokeCap = Paint.Cap.Round;
            _paint.StrokeJoin = Paint.Join.Round;
            foreach (DrawingCanvasData data in _completedDrawings)
            {
                switch (data.DrawingMode)
                {
                    case DrawingMode.Pencil:
                    case DrawingMode.Eraser:
                        // Color and width are set again for each stroke, because each stroke keeps
                        // the values that were current when it began.
                        _paint.Color = data.StrokeColor.ToColor();
                        _paint.StrokeWidth = data.StrokeWeight.ToPx();
                        DrawPath(canvas, data.Path, data.DrawingMode);
                        break;
                }
            }

            if (_inProgressDrawingData != null)
            {
                switch (_inProgressDrawingData.DrawingMode)
                {
                    case DrawingMode.Pencil:
                    case DrawingMode.Eraser:
                        _paint.Color = _inProgressDrawingData.StrokeColor.ToColor();
                        _paint.StrokeWidth = _inProgressDrawingData.StrokeWeight.ToPx();
                        DrawPath(canvas, _inProgressDrawingData.Path, _inProgressDrawingData.DrawingMode);
                        break;
                }
            }
        }

        void DrawPath(Canvas canvas, Path path, DrawingMode drawingMode)
        {
            // Clear mode zeroes the pixels under the path whatever the paint color, which is how
            // erasing removes earlier strokes.
            if (drawingMode == DrawingMode.Eraser)
            {
                _paint.SetMaskFilter(null);
                _paint.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));
            }

            canvas.DrawPath(path, _paint);

            // Reset after every path so a later pencil stroke is not drawn in Clear mode.
            _paint.SetXfermode(null);
        }

        private void OnTouchChanged(bool isActive)
        {
            _touchChangedWeakEventHandler.RaiseEvent(this, isActive, nameof(OnTouchChanged));
        }

        class DrawingCanvasData
        {
            public DrawingCanvasData()
            {
                Path = new Path();
                StartingPoint = new PointF();
            }

            public DrawingMode DrawingMode { get; set; }
            public StrokeColor StrokeColor { get; set; }
            public StrokeWeight StrokeWeight { get; set; }
            public Path Path { get; }
            public PointF StartingPoint { get; }
        }
    }
}
