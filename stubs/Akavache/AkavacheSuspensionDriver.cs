// Stand-in for the Akavache package (not served): a suspension driver that keeps the app state
// in a JSON file under the user's local application data.
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.Json;
using ReactiveUI;

namespace Akavache
{
    /// <summary>
    /// Loads, saves and deletes the app state file; loading fails when nothing is stored.
    /// </summary>
    public class AkavacheSuspensionDriver<TAppState> : ISuspensionDriver
    {
        private readonly string _path = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            typeof(TAppState).Assembly.GetName().Name!, "appState.json");

        public IObservable<object> LoadState() => Observable.Defer(() =>
            Observable.Return<object>(JsonSerializer.Deserialize<TAppState>(File.ReadAllText(_path))!));

        public IObservable<Unit> SaveState(object state) => Observable.Defer(() =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            File.WriteAllText(_path, JsonSerializer.Serialize((TAppState)state));
            return Observable.Return(Unit.Default);
        });

        public IObservable<Unit> InvalidateState() => Observable.Defer(() =>
        {
            // File.Delete fails when the folder was never made.
            if (File.Exists(_path))
                File.Delete(_path);
            return Observable.Return(Unit.Default);
        });
    }
}
