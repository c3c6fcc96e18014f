// Stand-in for XLabs.Platform: the device service and its camera (media picker) types.
using System.IO;
using System.Threading.Tasks;
using XLabs.Platform.Services.Media;

namespace XLabs.Platform.Device
{
    /// <summary>
    /// XLabs' IDevice also has display, battery and other members; this stub declares only
    /// MediaPicker.
    /// </summary>
    public interface IDevice
    {
        IMediaPicker MediaPicker { get; }
    }
}

namespace XLabs.Platform.Services.Media
{
    public enum CameraDevice
    {
        Rear,
        Front
    }

    public class CameraMediaStorageOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public int? MaxPixelDimension { get; set; }
        public int? PercentQuality { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(Stream source)
        {
            Source = source;
        }

        public Stream Source { get; }
    }

    public interface IMediaPicker
    {
        bool IsCameraAvailable { get; }
        bool IsPhotosSupported { get; }
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
    }
}
