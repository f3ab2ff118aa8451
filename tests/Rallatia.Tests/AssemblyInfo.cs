using Xunit;

// The event API stand-in listens on the port the settings name, and the app keeps static state
// (BindableBase.Container, the connectivity): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
