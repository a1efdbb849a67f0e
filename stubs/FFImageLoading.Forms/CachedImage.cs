// Stand-in for FFImageLoading (Xamarin.FFImageLoading and .Forms): CachedImage as a Forms image, and ImageService
// loading an app image by name from the app's image folder as a PNG stream drawn with SkiaSharp.
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static bool FixedOnMeasureBehavior { get; set; }
        public static bool FixedAndroidMotionEventHandler { get; set; }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();

        /// <summary>
        /// Where the images compiled into the app lie.
        /// </summary>
        public string CompiledResourceFolder { get; set; } = System.AppContext.BaseDirectory;

        public TaskParameter LoadCompiledResource(string resourceName)
        {
            return new TaskParameter(Path.Combine(CompiledResourceFolder, resourceName));
        }
    }

    public class TaskParameter
    {
        internal TaskParameter(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public static class TaskParameterPlatformExtensions
    {
        public static Task<Stream> AsPNGStreamAsync(this TaskParameter parameters)
        {
            return Task.Run<Stream>(() =>
            {
                using (var bitmap = SKBitmap.Decode(parameters.Path) ?? throw new FileNotFoundException("No image", parameters.Path))
                using (var image = SKImage.FromBitmap(bitmap))
                {
                    var stream = new MemoryStream();
                    using (var data = image.Encode(SKEncodedImageFormat.Png, 100))
                    {
                        data.SaveTo(stream);
                    }
                    stream.Position = 0;
                    return stream;
                }
            });
        }
    }
}
