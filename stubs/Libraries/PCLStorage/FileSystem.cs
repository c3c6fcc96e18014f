// Stand-in for PCLStorage: the app's local storage folder, a real folder under the temp directory.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum CreationCollisionOption
    {
        GenerateUniqueName,
        ReplaceExisting,
        FailIfExists,
        OpenIfExists
    }

    public enum FileAccess
    {
        /// <summary>
        /// This stub defines only ReadAndWrite; PCLStorage's FileAccess also has Read.
        /// </summary>
        ReadAndWrite
    }

    public interface IFile
    {
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
    }

    public interface IFolder
    {
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFileSystem
    {
        IFolder LocalStorage { get; }
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new LocalFileSystem();

        private class LocalFileSystem : IFileSystem
        {
            /// <summary>
            /// LocalStorage here is a PELROBEX folder under the temp directory, created on first
            /// file creation; PCLStorage's is the app's own local storage folder.
            /// </summary>
            public IFolder LocalStorage { get; } = new LocalFolder(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "PELROBEX"));
        }

        private class LocalFolder : IFolder
        {
            private readonly string path;

            public LocalFolder(string path)
            {
                this.path = path;
            }

            public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
            {
                Directory.CreateDirectory(path);
                var filePath = System.IO.Path.Combine(path, desiredName);
                // "name (2).ext", "name (3).ext", ... until the name is free.
                for (int i = 2; option == CreationCollisionOption.GenerateUniqueName && File.Exists(filePath); i++)
                    filePath = System.IO.Path.Combine(path, $"{System.IO.Path.GetFileNameWithoutExtension(desiredName)} ({i}){System.IO.Path.GetExtension(desiredName)}");
                var mode = option == CreationCollisionOption.ReplaceExisting ? FileMode.Create
                    : option == CreationCollisionOption.OpenIfExists ? FileMode.OpenOrCreate
                    : FileMode.CreateNew;
                new FileStream(filePath, mode).Dispose();
                return Task.FromResult<IFile>(new LocalFile(filePath));
            }
        }

        private class LocalFile : IFile
        {
            public LocalFile(string path)
            {
                Path = path;
            }

            public string Path { get; }

            public Task<Stream> OpenAsync(FileAccess fileAccess) =>
                Task.FromResult<Stream>(new FileStream(Path, FileMode.Open, System.IO.FileAccess.ReadWrite));
        }
    }
}
