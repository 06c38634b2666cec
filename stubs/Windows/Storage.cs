// Stand-in of the Windows Runtime's storage: the local folder is a real folder on this machine
// (WINRT_LOCAL_FOLDER names it; default ./LocalState), and each call has finished when its task is
// handed back. LocalSettings is kept in memory for the life of the process and holds only the simple
// types the store can hold.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Foundation.Collections;
using Windows.Storage.Streams;

namespace Windows.Storage
{
    public enum CreationCollisionOption { ReplaceExisting = 1 }

    public enum FileAccessMode { Read, ReadWrite }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        private ApplicationData()
        {
            string path = Environment.GetEnvironmentVariable("WINRT_LOCAL_FOLDER");
            LocalFolder = new StorageFolder(Path.GetFullPath(string.IsNullOrEmpty(path) ? "LocalState" : path));
        }

        public StorageFolder LocalFolder { get; }

        /// <summary>
        /// Kept only in memory, so values are gone when the process ends, unlike Windows, which
        /// keeps local settings between runs.
        /// </summary>
        public ApplicationDataContainer LocalSettings { get; } = new ApplicationDataContainer();
    }

    public sealed class ApplicationDataContainer
    {
        public PropertySet Values { get; } = new PropertySet();
    }

    public sealed class StorageFolder
    {
        private readonly string _path;

        internal StorageFolder(string path)
        {
            _path = path;
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            Directory.CreateDirectory(_path);
            string path = Path.Combine(_path, desiredName);
            File.WriteAllBytes(path, new byte[0]);
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = Path.Combine(_path, name);
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("No such file in the local folder", path);
            }
            return Task.FromResult(new StorageFile(path));
        }
    }

    public sealed class StorageFile
    {
        private readonly string _path;

        internal StorageFile(string path)
        {
            _path = path;
        }

        public Task<IRandomAccessStream> OpenAsync(FileAccessMode accessMode)
        {
            FileAccess access = accessMode == FileAccessMode.Read ? FileAccess.Read : FileAccess.ReadWrite;
            return Task.FromResult<IRandomAccessStream>(new RandomAccessStream(new FileStream(_path, FileMode.Open, access)));
        }

        public Task<IRandomAccessStream> OpenReadAsync()
        {
            return OpenAsync(FileAccessMode.Read);
        }

        public Task DeleteAsync()
        {
            File.Delete(_path);
            return Task.CompletedTask;
        }
    }
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Length { get; }
    }

    public interface IRandomAccessStream : IDisposable
    {
    }

    internal sealed class Buffer : IBuffer
    {
        internal Buffer(byte[] bytes)
        {
            Bytes = bytes;
        }

        internal byte[] Bytes { get; }

        public uint Length
        {
            get { return (uint)Bytes.Length; }
        }
    }

    internal sealed class RandomAccessStream : IRandomAccessStream
    {
        internal RandomAccessStream(Stream stream)
        {
            Stream = stream;
        }

        internal Stream Stream { get; }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }

    public sealed class DataReader : IDisposable
    {
        private readonly byte[] _bytes;
        private int _position;

        private DataReader(byte[] bytes)
        {
            _bytes = bytes;
        }

        /// <summary>
        /// Works only on buffers this stub made: any other IBuffer fails the cast, unlike Windows,
        /// which reads any buffer.
        /// </summary>
        public static DataReader FromBuffer(IBuffer buffer)
        {
            return new DataReader(((Buffer)buffer).Bytes);
        }

        public void ReadBytes(byte[] value)
        {
            Array.Copy(_bytes, _position, value, 0, value.Length);
            _position += value.Length;
        }

        public void Dispose()
        {
        }
    }
}

namespace System.IO
{
    public static class WindowsRuntimeStreamExtensions
    {
        public static Stream AsStream(this IRandomAccessStream windowsRuntimeStream)
        {
            return ((RandomAccessStream)windowsRuntimeStream).Stream;
        }

        public static IRandomAccessStream AsRandomAccessStream(this Stream stream)
        {
            return new RandomAccessStream(stream);
        }
    }
}
