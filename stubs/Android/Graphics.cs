// Stand-in for Android's bitmaps, on SkiaSharp: decoding gives null for missing or undecodable
// data, as Android does.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal SKBitmap Pixels;

        public enum CompressFormat
        {
            Jpeg
        }

        public enum Config
        {
            Argb8888
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            using (var image = SKImage.FromBitmap(Pixels))
            using (var data = image.Encode(SKEncodedImageFormat.Jpeg, quality))
            {
                data.SaveTo(stream);
            }
            // This always returns true, while Android returns false when compression fails.
            return true;
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public Bitmap.Config InPreferredConfig { get; set; }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            using (var codec = SKCodec.Create(new SKMemoryStream(new System.ReadOnlySpan<byte>(data, offset, length).ToArray())))
            {
                return codec == null ? null : new Bitmap { Pixels = SKBitmap.Decode(codec) };
            }
        }

        /// <summary>
        /// The options are ignored here, while Android uses InPreferredConfig as a hint for the
        /// pixel format.
        /// </summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
                return null;
            var data = File.ReadAllBytes(pathName);
            return DecodeByteArray(data, 0, data.Length);
        }
    }
}
