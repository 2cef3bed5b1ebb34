/*
 * Declares callbacks for a picture as bytes and a dismissed dialog.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface IImageHandler
    {
        void OnPictureTaken(byte[] pictureBytes);

        void OnDialogDismissed();
    }
}
