// Stand-in for the RxFileSystemWatcher package (not served): a FileSystemWatcher whose Changed and
// Renamed events are exposed as observables.
using System;
using System.IO;
using System.Reactive.Linq;

namespace RxFileSystemWatcher
{
    /// <summary>
    /// Wraps one FileSystemWatcher; it raises nothing until Start and stops on Dispose.
    /// </summary>
    public class ObservableFileSystemWatcher : IDisposable
    {
        private readonly FileSystemWatcher _watcher;

        public IObservable<FileSystemEventArgs> Changed { get; }

        public IObservable<RenamedEventArgs> Renamed { get; }

        public ObservableFileSystemWatcher(Action<FileSystemWatcher> configure)
        {
            _watcher = new FileSystemWatcher();
            configure(_watcher);

            Changed = Observable
                .FromEventPattern<FileSystemEventHandler, FileSystemEventArgs>(h => _watcher.Changed += h, h => _watcher.Changed -= h)
                .Select(x => x.EventArgs);
            Renamed = Observable
                .FromEventPattern<RenamedEventHandler, RenamedEventArgs>(h => _watcher.Renamed += h, h => _watcher.Renamed -= h)
                .Select(x => x.EventArgs);
        }

        public void Start()
        {
            _watcher.EnableRaisingEvents = true;
        }

        public void Dispose()
        {
            _watcher.Dispose();
        }
    }
}
