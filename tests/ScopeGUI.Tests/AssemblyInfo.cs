// The WinForms controls of the tests live on one thread.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
