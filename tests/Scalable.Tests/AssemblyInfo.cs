// The app under test is one process-wide Xamarin.Forms application with one service locator and
// one Realm folder, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
