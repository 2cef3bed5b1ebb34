/*
 * Maps a DrawingMode value to the id of its entry in the annotation-editing menu, so the matching
 * menu item can be found for the current mode.
 */
using Milanor.Building.App.Droid.Views;

namespace Milanor.Building.App.Droid.Extensions
{
    public static class DrawingModeExtensions
    {
        public static int ToMenuItemId(this DrawingMode drawingMode)
        {
            switch (drawingMode)
            {
                case DrawingMode.Pencil: return Resource.Id.action_edit_annotations_menu_drawing_mode_pencil;
                case DrawingMode.Eraser: return Resource.Id.action_edit_annotations_menu_drawing_mode_eraser;
                // Any other value, including an undefined number cast to DrawingMode, falls back
                // to the pencil entry.
                default: return Resource.Id.action_edit_annotations_menu_drawing_mode_pencil;
            }
        }
    }
}
