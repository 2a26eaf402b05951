// Stand-in for the XNA Framework's storage device (Microsoft's XNA runs on Windows/DirectX only).
// The device is always there and its guide completes at once; a container is a folder under the
// user's home (~/.xna-storage/NAME), or under the folder named by the environment variable XNA_STORAGE.
// As on the device, a container is open until it is disposed, and one that is open can't be opened again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal static readonly HashSet<string> openContainers = new HashSet<string>();

        public bool IsConnected { get { return true; } }

        public static StorageDevice ShowStorageDeviceGuide() { return new StorageDevice(); }

        public static IAsyncResult BeginShowStorageDeviceGuide(PlayerIndex player, AsyncCallback callback, object state)
        {
            return new Completed(state);
        }

        public static StorageDevice EndShowStorageDeviceGuide(IAsyncResult result) { return new StorageDevice(); }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xna-storage");
            string path = Directory.CreateDirectory(Path.Combine(root, titleName)).FullName;
            if (!openContainers.Add(path))
                throw new InvalidOperationException("The container " + titleName + " is already open.");
            return new StorageContainer(path);
        }

        class Completed : IAsyncResult
        {
            public Completed(object state) { AsyncState = state; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class StorageContainer : IDisposable
    {
        public string Path { get; private set; }

        internal StorageContainer(string path) { Path = path; }

        public void Dispose() { StorageDevice.openContainers.Remove(Path); }
    }
}
