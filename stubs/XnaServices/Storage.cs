// Stand-in for the console's storage device (Microsoft.Xna.Framework.Storage), which MonoGame
// does not have. The device is a folder on this machine: STORAGE_DEVICE_DIR, by default
// StorageDevice under the user's local application data. A container is a sub-folder by its name.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private static int _insertion;
        private int _myInsertion;

        public static event EventHandler<EventArgs> DeviceChanged;

        private StorageDevice()
        {
            _myInsertion = _insertion;
        }

        public bool IsConnected
        {
            get { return _myInsertion == _insertion; }
        }

        private static string Folder
        {
            get
            {
                return Environment.GetEnvironmentVariable("STORAGE_DEVICE_DIR")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "StorageDevice");
            }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Folder, displayName);
            Directory.CreateDirectory(folder);
            return CompletedResult.Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }

        /// <summary>
        /// Host side: the device is removed. Devices handed out so far are no longer connected,
        /// and DeviceChanged is raised; the next selector hands out a new device.
        /// </summary>
        public static void Remove()
        {
            _insertion++;
            if (DeviceChanged != null)
                DeviceChanged(null, EventArgs.Empty);
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private string _folder;

        internal StorageContainer(string folder)
        {
            _folder = folder;
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(_folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(_folder, file));
        }

        public void Dispose()
        {
        }
    }
}
