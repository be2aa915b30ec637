/*
 * Turns an event-driven request into an awaitable task. Each Run overload subscribes a handler,
 * invokes the action that should raise the event, and completes the task with the first event
 * value, or with a default once a millisecond timeout elapses. The EventHandler overloads feed
 * into the Action<Action<T>> overload, optionally filtering events through a predicate, while the
 * IEnumerable overload carries its own copy of the same logic. Whichever of event or timeout comes
 * first unsubscribes and disposes the timer, and TrySetResult turns any later completion into a
 * no-op. TimeoutAfter instead bounds an existing task by racing it against a delay.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TaldaLor.Common.Tasks
{
    public static class TaskExtension
    {
        public static Task<IEnumerable<T>> Run<T>(
            Action action,
            Action<EventHandler<IEnumerable<T>>> subscribeToEvent,
            Action<EventHandler<IEnumerable<T>>> unsubscribeToEvent,
            IEnumerable<T> defaultValue,
            int timeout)
        {
            // The handler, callback and token source are captured by the lambdas below and shared
            // by the event path and the timeout path; whichever runs first nulls the source so the
            // other skips disposing it.
            EventHandler<IEnumerable<T>> handler = null;
            Action callback = null;
            CancellationTokenSource cancellationTokenSource = null;
            var tcs = new TaskCompletionSource<IEnumerable<T>>();

            Task.Run(() =>
            {
                handler = (s, value) =>
                {
                    // The handler removes itself so only the first event completes the task.
                    unsubscribeToEvent(handler);

                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Dispose();
                        cancellationTokenSource = null;
                    }

                    tcs.TrySetResult(value);
                };

                callback = () =>
                {
                    unsubscribeToEvent(handler);

                    if (cancellationTokenSource != null)
                    {
                        cancellationTokenSource.Dispose();
                        cancellationTokenSource = null;
                    }

                    tcs.TrySetResult(defaultValue);
                };

                // The timer starts before subscribing, so the timeout also counts time spent in
                // action; a timeout of 5000 yields the default five seconds after this line unless
                // the event fires first.
                cancellationTokenSource = new CancellationTokenSource(timeout);

                try
                {
                    // Subscribing before the action ensures an event raised synchronously by the
                    // action is not missed.
                    subscribeToEvent(handler);

                    action();
                }
                catch (Exception ex)
                {
                    // The task fails with the exception; the timeout's cleanup then unsubscribes
                    // and releases the timer, and its default result no longer applies.
                    tcs.TrySetException(ex);
                    callback();
                    return;
                }

                CancellationToken ct = cancellationTokenSource.Token;

                // Registered only after the action returns; if the token is already cancelled by
                // then, Register runs callback immediately on this thread.
                ct.Register(callback);
            });

            return tcs.Task;
        }

        public static Task<T> Run<T>(
            Action action,
            Action<EventHandler<T>> subscribeToEvent,
            Action<EventHandler<T>> unsubscribeToEvent,
            T defaultValue,
            int timeout)
        {
            // Accepts every event by passing an always-true filter to the filtering overload.
            return Run(
                action,
                subscribeToEvent,
                e => true,
                unsubscribeToEvent,
                defaultValue,
                timeout);
        }

        public static Task<T> Run<T>(
            Action action,
            Action<EventHandler<T>> subscribeToEvent,
            Func<T, bool> checkEvent,
            Action<EventHandler<T>> unsubscribeToEvent,
            T defaultValue,
            int timeout)
        {
            // Kept so the unsubscribe lambda removes exactly the wrapper that was subscribed.
            EventHandler<T> handler = null;

            // Adapts the EventHandler form to the Action<Action<T>> overload, where p is that
            // overload's completing handler.
            return Run(
                action,
                p => 
                {
                    handler = (s, e) =>
                    {
                        // Events that fail the check are ignored and leave both the subscription
                        // and the timer running.
                        if (checkEvent(e))
                        {
                            p(e);
                        }
                    };

                    subscribeToEvent(handler);
                },
                () => 
                {
                    unsubscribeToEvent(handler);
                },
                defaultValue,
                timeout);
        }

        public static Task<T> Run<T>(
            Action action,
            Action<Action<T>> subscribeToEvent,
            Action unsubscribeToEvent,
            T defaultValue,
            int timeout)
        {
            Action<T> handler = null;
            Action callback = null;
            CancellationTokenSource cancellationTokenSource = null;
            var tcs = new TaskCompletionSource<T>();

            // NOTE: only unsubscribe if the event arrived successfully but since we can't, 
            // unsubscribe regardless of a timeout, the event action needs to handle if 
            // sending succeeded or not and act accordingly
            callback = () => handler(defaultValue);

            // Both the event and the timeout end here, so unsubscribing and disposing the timer
            // share one code path; the timeout simply passes the default value.
            handler = (value) =>
            {
                unsubscribeToEvent();

                if (cancellationTokenSource != null)
                {
                    cancellationTokenSource.Dispose();
                    cancellationTokenSource = null;
                }

                tcs.TrySetResult(value);
            };

            // Unlike the IEnumerable overload, handler and callback already exist before this work
            // item starts, so only the timer is created inside it.
            Task.Run(() => 
            {
                cancellationTokenSource = new CancellationTokenSource(timeout);

                try
                {
                    subscribeToEvent(handler);

                    action();
                }
                catch (Exception ex)
                {
                    // The task fails with the exception; the timeout's cleanup then unsubscribes
                    // and releases the timer, and its default result no longer applies.
                    tcs.TrySetException(ex);
                    callback();
                    return;
                }

                CancellationToken ct = cancellationTokenSource.Token;

                ct.Register(callback);
            });

            return tcs.Task;
        }

        public static async Task<TResult> TimeoutAfter<TResult>(this Task<TResult> task, TimeSpan timeout)
        {
            using (var timeoutCancellationTokenSource = new CancellationTokenSource())
            {
                // The delay gets its own token so it can be stopped when the task finishes first.
                var completedTask = await Task.WhenAny(task, Task.Delay(timeout, timeoutCancellationTokenSource.Token));

                if (completedTask == task)
                {
                    // Cancels the pending delay so its timer is released rather than left to
                    // expire.
                    timeoutCancellationTokenSource.Cancel();
                    // Awaiting the already finished task returns its result or rethrows its
                    // exception.
                    return await task;
                }
                else
                {
                    // The original task is not cancelled and keeps running; only the wait for it
                    // is abandoned.
                    throw new TimeoutException("The operation has timed out.");
                }
            }
        }
    }
}
