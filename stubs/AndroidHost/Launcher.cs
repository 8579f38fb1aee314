// Stand-in for what Android does to start an app: it finds the activity marked MainLauncher = true in the app's
// assembly, creates it and runs its OnCreate on the app's main thread (here a thread of its own), with the app's files
// folder (Environment.SpecialFolder.Personal) in place. Tests start the app through it too.
using System.Reflection;
using Android.App;
using Xamarin.Forms.StandIn;

namespace AppMedicamentos.AndroidHost
{
    public sealed class Launcher
    {
        /// <summary>The Android head's assembly.</summary>
        public const string HeadAssembly = "AppMedicamentos.Android";

        private readonly int firstShown = Phone.History.Count;
        private readonly TaskCompletionSource<Activity> created =
            new TaskCompletionSource<Activity>(TaskCreationOptions.RunContinuationsAsynchronously);

        private Launcher(Type activityType)
        {
            ActivityType = activityType;
        }

        /// <summary>The activity started.</summary>
        public Type ActivityType { get; }

        /// <summary>Completes when the activity's OnCreate has returned; fails with what it threw.</summary>
        public Task<Activity> Created => created.Task;

        /// <summary>A page has been shown since the start and no loading indicator is up.</summary>
        public bool IsSettled =>
            Phone.History.Skip(firstShown).Any(s => s.Kind == Phone.Page) && !Phone.IsLoading;

        /// <summary>The activity the head marks MainLauncher = true.</summary>
        public static Type FindMainLauncher(Assembly head) =>
            head.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) &&
                                                t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
            ?? throw new InvalidOperationException($"{head.GetName().Name} has no activity with MainLauncher = true.");

        /// <summary>Starts the head's launcher activity on a thread of its own, as Android would on a first start.</summary>
        public static Launcher Start(string headAssembly = HeadAssembly)
        {
            // the app's own files folder (Personal) exists, as on Android: the head downloads the order's files there
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify));
            var launcher = new Launcher(FindMainLauncher(Assembly.Load(headAssembly)));
            new Thread(launcher.Run) { IsBackground = true, Name = "main" }.Start();
            return launcher;
        }

        /// <summary>Waits until the start has settled (true), the time limit passed or the activity failed (false).</summary>
        public bool WaitUntilSettled(TimeSpan timeLimit)
        {
            var deadline = DateTime.UtcNow + timeLimit;
            var shown = new AutoResetEvent(false); // not disposed: Phone may still raise Showing to the handler just removed
            Action<Shown> onShown = _ => shown.Set();
            Phone.Showing += onShown;
            try
            {
                while (!IsSettled)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || Created.IsFaulted)
                        return false;
                    shown.WaitOne(left < TimeSpan.FromMilliseconds(100) ? left : TimeSpan.FromMilliseconds(100));
                }
                return true;
            }
            finally
            {
                Phone.Showing -= onShown;
            }
        }

        private void Run()
        {
            try
            {
                var activity = (Activity)Activator.CreateInstance(ActivityType);
                activity.PerformCreate(null);
                created.SetResult(activity);
            }
            catch (Exception ex)
            {
                created.SetException(ex is TargetInvocationException { InnerException: { } inner } ? inner : ex);
            }
        }
    }
}
