/*
 * Stand-in of Unity's Addressables package (not Unity's code). A label's remote content is the
 * folder ServerData/<label>/ in the working folder; its download size is the bytes of the files
 * not yet in the cache (persistentDataPath/AddressablesCache/<label>/); downloading copies them
 * there, a slice each frame, with DownloadStatus. LoadAssetsAsync hands out the label assets, and
 * InstantiateAsync builds the prefabs, that the host registered; ReleaseInstance destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    public struct DownloadStatus
    {
        public long TotalBytes;
        public long DownloadedBytes;
    }

    /// <summary>Yielded in a coroutine, it waits until IsDone.</summary>
    public class AsyncOperationHandle : IEnumerator
    {
        internal Func<bool> poll = () => true;
        internal Func<DownloadStatus> status = () => new DownloadStatus();
        bool done;

        public bool IsDone { get { return done || (done = poll()); } }

        public DownloadStatus GetDownloadStatus() { return status(); }

        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone; }
        public void Reset() { }
    }

    public class AsyncOperationHandle<TObject> : AsyncOperationHandle
    {
        public TObject Result { get; internal set; }

        /// <summary>Every typed operation here is finished when handed out, so a handler runs at once.</summary>
        public event Action<AsyncOperationHandle<TObject>> Completed
        {
            add { value(this); }
            remove { }
        }
    }
}

namespace UnityEngine.AddressableAssets
{
    public static class Addressables
    {
        const long SliceBytes = 64 * 1024;

        static string Remote(string label) { return Path.Combine(EngineHost.WorkingFolder, "ServerData", label); }

        static string Cache(string label) { return Path.Combine(Application.persistentDataPath, "AddressablesCache", label); }

        static List<(string from, string to, long size)> Pending(string label)
        {
            var list = new List<(string, string, long)>();
            string remote = Remote(label);
            if (!Directory.Exists(remote)) return list;
            foreach (var file in Directory.GetFiles(remote, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                string to = Path.Combine(Cache(label), Path.GetRelativePath(remote, file));
                long size = new FileInfo(file).Length;
                if (!File.Exists(to) || new FileInfo(to).Length != size) list.Add((file, to, size));
            }
            return list;
        }

        public static AsyncOperationHandle<long> GetDownloadSizeAsync(object key)
        {
            return new AsyncOperationHandle<long> { Result = Pending(key.ToString()).Sum(p => p.size) };
        }

        public static AsyncOperationHandle DownloadDependenciesAsync(object key)
        {
            var pending = Pending(key.ToString());
            long total = pending.Sum(p => p.size), copied = 0;
            int index = 0, frame = -1;
            long offset = 0;
            var handle = new AsyncOperationHandle();
            handle.status = () => new DownloadStatus { TotalBytes = total, DownloadedBytes = copied };
            handle.poll = () =>
            {
                // One slice a frame, however often it is asked.
                if (index < pending.Count && frame != Time.frameCount)
                {
                    frame = Time.frameCount;
                    var (from, to, size) = pending[index];
                    Directory.CreateDirectory(Path.GetDirectoryName(to));
                    using (var src = File.OpenRead(from))
                    using (var dst = new FileStream(to + ".part", offset == 0 ? FileMode.Create : FileMode.Append))
                    {
                        src.Seek(offset, SeekOrigin.Begin);
                        var buffer = new byte[Math.Min(SliceBytes, size - offset)];
                        int n = src.Read(buffer, 0, buffer.Length);
                        dst.Write(buffer, 0, n);
                        offset += n;
                        copied += n;
                    }
                    if (offset >= size)
                    {
                        File.Move(to + ".part", to, true);
                        index++;
                        offset = 0;
                    }
                }
                return index >= pending.Count;
            };
            return handle;
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Release frees the handle and lowers the reference
        /// counts of what it loaded.
        /// </summary>
        public static void Release(AsyncOperationHandle handle) { }

        public static AsyncOperationHandle<IList<TObject>> LoadAssetsAsync<TObject>(object key, Action<TObject> callback)
        {
            EngineHost.LabelAssets.TryGetValue(key.ToString(), out var assets);
            // A label with no registered assets gives an empty list and the callback never runs,
            // while Unity's operation fails with an invalid-key exception for an unknown key.
            var list = (assets ?? new List<Object>()).OfType<TObject>().ToList();
            foreach (var asset in list) callback?.Invoke(asset);
            return new AsyncOperationHandle<IList<TObject>> { Result = list };
        }

        public static AsyncOperationHandle<GameObject> InstantiateAsync(object key)
        {
            return new AsyncOperationHandle<GameObject> { Result = EngineHost.Instantiate(key.ToString()) };
        }

        public static bool ReleaseInstance(GameObject instance)
        {
            if (instance == null) return false;
            // Any live object is destroyed and true is returned, even one not made by
            // InstantiateAsync, for which Unity's ReleaseInstance returns false.
            Object.Destroy(instance);
            return true;
        }
    }
}
