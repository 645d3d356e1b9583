/*
 * Coalesces bursts of work so one holder runs at a time and at most one caller waits. A newer
 * Acquire supersedes an older waiter, resolving it with false. Complete hands the slot to the
 * waiter or frees it. Example: A gets true, B waits, C arrives so B gets false; A completes and C
 * gets true.
 */
namespace Blazor.Mapbox;

public sealed class EventLimiter
{
    private readonly object _lock = new object();
    private bool _isRunning;
    private bool _hasWaiting;
    private TaskCompletionSource<bool> _completionSource;

    public Task<bool> Acquire()
    {
        lock (_lock)
        {
            // Cancel waiting singleton if exists
            if (_hasWaiting)
            {
                // The older waiter learns it was superseded and should skip its work.
                _completionSource.TrySetResult(false);
            }

            // Singleton not running — start immediately
            if (!_isRunning)
            {
                _isRunning = true;
                return Task.FromResult(true);
            }

            // Create a new singleton and schedule execution
            _completionSource = new(TaskCreationOptions.RunContinuationsAsynchronously);
            _hasWaiting = true;

            return _completionSource.Task;
        }
    }

    public void Complete()
    {
        lock (_lock)
        {
            if (_hasWaiting)
            {
                // Running stays true so the waiter inherits the slot without a gap another Acquire
                // could take.
                _isRunning = true;
                _hasWaiting = false;

                _completionSource.SetResult(true);
                _completionSource = null;
            }
            else
            {
                _isRunning = false;
            }
        }
    }
}
