/*
 * Holds image bytes with their width and height, set through the constructor and changeable
 * afterwards.
 */
namespace Milanor.Building.App.Model
{
    public class PictureData
    {
        public PictureData(byte[] data, int width, int height)
        {
            Data = data;
            Width = width;
            Height = height;
        }

        public byte[] Data { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

}
