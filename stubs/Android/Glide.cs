// Stand-in for the Glide image loader (BumpTech.GlideLib): loads a picture file into an image view, as a blank placeholder bitmap of its size.
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using BumpTech.GlideLib.Load.Engines.BitmapRecycle;
using BumpTech.GlideLib.Requests;

namespace BumpTech.GlideLib
{
    public static class Glide
    {
        public static RequestManager With(Context context) => new RequestManager();
    }

    public class RequestManager : Java.Lang.Object
    {
        public RequestBuilder Load(string path) => new RequestBuilder(path);
        public RequestBuilder Load(Android.Net.Uri uri) => new RequestBuilder(uri?.Path);
        public void Clear(Android.Views.View view) => (view as ImageView)?.SetImageDrawable(null);
    }

    public class RequestBuilder : BaseRequestOptions
    {
        private readonly string _path;
        private Android.Graphics.Drawables.Drawable _placeholder;
        internal RequestBuilder(string path) => _path = path;

        public RequestBuilder Apply(BaseRequestOptions options)
        {
            if (options is RequestOptions o && o.Placeholder != null) _placeholder = o.Placeholder;
            return this;
        }

        public RequestBuilder Thumbnail(float sizeMultiplier) => this;

        /// <summary>Shows the picture when the file is there, else the placeholder.</summary>
        public void Into(ImageView view)
        {
            var bitmap = _path != null && File.Exists(_path) ? BitmapFactory.DecodeFile(_path) : null;
            if (bitmap != null) view.SetImageBitmap(bitmap);
            else view.SetImageDrawable(_placeholder);
        }
    }
}

namespace BumpTech.GlideLib.Requests
{
    public abstract class BaseRequestOptions : Java.Lang.Object { }

    public class RequestOptions : BaseRequestOptions
    {
        internal Android.Graphics.Drawables.Drawable Placeholder;
        public static RequestOptions SkipMemoryCacheOf(bool skipMemoryCache) => new RequestOptions();
        public static RequestOptions DiskCacheStrategyOf(Load.Engines.DiskCacheStrategy strategy) => new RequestOptions();
        public static RequestOptions CircleCropTransform() => new RequestOptions();
        public static RequestOptions PlaceholderOf(Android.Graphics.Drawables.Drawable placeholder) => new RequestOptions { Placeholder = placeholder };
    }
}

namespace BumpTech.GlideLib.Load.Engines
{
    public class DiskCacheStrategy : Java.Lang.Object
    {
        private DiskCacheStrategy() { }
        public static DiskCacheStrategy None { get; } = new DiskCacheStrategy();
    }
}

namespace BumpTech.GlideLib.Load.Engines.BitmapRecycle
{
    public interface IBitmapPool
    {
        Bitmap Get(int width, int height, Bitmap.Config config);
    }
}

namespace BumpTech.GlideLib.Load.Resources.Bitmap
{
    public abstract class BitmapTransformation : Java.Lang.Object
    {
        public abstract void UpdateDiskCacheKey(Java.Security.MessageDigest messageDigest);
        protected abstract Android.Graphics.Bitmap Transform(IBitmapPool pool, Android.Graphics.Bitmap toTransform, int outWidth, int outHeight);
    }
}
