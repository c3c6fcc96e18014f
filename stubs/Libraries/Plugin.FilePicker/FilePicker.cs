// Stand-in for Plugin.FilePicker's FileData and the vendor's file picker service (the phone stand-in implements it).
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public byte[] DataArray { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }
}

namespace Plugin.FilePicker.Services
{
    public interface IFilePickerService
    {
        Task<FileData> PickFile();
    }
}
