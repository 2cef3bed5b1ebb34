/*
 * Declares camera callbacks: a picture as a byte array, or an error.
 */
namespace Milanor.Building.App.Droid.Interfaces
{
    public interface ICameraHandler
    {
        void OnPictureTaken(byte[] pictureBytes);

        void OnCameraError();
    }
}
