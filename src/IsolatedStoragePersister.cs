/*
 * Persists one object of type T as a single file in the application's per-user isolated store,
 * with subclasses supplying only the file name. Each Load, Save and Delete opens the store, works
 * on that file and disposes the store again. Load and Delete check first that the file exists, so
 * a missing file gives null or does nothing rather than throwing.
 */
using System.IO.IsolatedStorage;

namespace Caltafen.uReset.Mobile.Reset
{
    public abstract class IsolatedStoragePersister<T> where T : class
    {
        private readonly XmlObjectSerializer _serializer;
        protected abstract string FileName { get; }

        protected IsolatedStoragePersister()
        {
            _serializer = new XmlObjectSerializer();
        }

        public T Load()
        {
            Tracer.Log("Loading data from '{0}'", FileName);
            T data;
            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A missing file yields null, which MobileApplicationData treats like an outdated
                // copy and replaces with a fresh object.
                if (!FileExists(isolatedStorageFile, FileName))
                {
                    return null;
                }
                using (var stream = new IsolatedStorageFileStream(FileName, System.IO.FileMode.Open, isolatedStorageFile))
                {
                    data = _serializer.DeserializeFromStream<T>(stream);
                    Tracer.Log("Load completed");
                }
            }
            return data;
        }

        public void Save(T settings)
        {
            Tracer.Log("Saving data to '{0}'", FileName);
            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            using (var stream = new IsolatedStorageFileStream(FileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None, isolatedStorageFile))
            {
                _serializer.SerializeToStream(settings, stream);
            }
        }

        private static bool FileExists(IsolatedStorageFile store, string fileName)
        {
            Tracer.LogEntrance(fileName);
            // GetFileNames takes a search pattern, so the file name is matched as a pattern and
            // any match counts as existing.
            return Tracer.LogExit(store.GetFileNames(fileName).Length > 0);
        }

        public void Delete()
        {
            Tracer.Log("Deleting data in '{0}'", FileName);
            using (var isolatedStorageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (FileExists(isolatedStorageFile, FileName))
                {
                    isolatedStorageFile.DeleteFile(FileName);
                    Tracer.Log("Delete completed");
                }
            }
        }
    }
}
