using SQLite;
namespace Milanor.Common.Enums
{
    /// <summary>
    /// Image, Picture, PHOTO and IMAGE are one kind under the names the callers use.
    /// </summary>
    [StoreAsText]
    public enum MultimediumType
    {
        Unspecified,
        Image,
        Picture = Image,
        PHOTO = Image,
        IMAGE = Image,
        Video,
        Pdf,
        Signature,
        EntityPicture,
        Bitmap,
    }
}
