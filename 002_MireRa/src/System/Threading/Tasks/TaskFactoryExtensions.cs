/*
 * Extension overloads of TaskFactory.StartNew that take strongly typed state, plus overloads that
 * take a scheduler but keep the factory's other defaults. Typed Action<T> and Func<T,TResult>
 * delegates are wrapped in ActionWrapper or FuncWrapper. Their Invoke matches the object-typed
 * delegate that StartNew accepts and casts the state back to T. Any token or creation option not
 * passed comes from the factory's own CancellationToken and CreationOptions. Overloads without a
 * scheduler call the matching StartNew overload, which uses the factory's scheduler.
 * DebuggerStepThrough lets the debugger step over these forwarding calls.
 */
#region Using Directives

using System;
using System.Diagnostics;
using System.Threading;

#endregion

namespace System.Threading.Tasks {

  /// <summary>
  /// 提供扩展方法。
  /// </summary>
  public static class TaskFactoryExtensions {

    /// <summary>
    /// Lets a caller pick only the scheduler; the factory's token and creation options fill the
    /// other arguments StartNew needs.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew(this TaskFactory factory, Action action, TaskScheduler scheduler) {
      return factory.StartNew(action, factory.CancellationToken, factory.CreationOptions, scheduler);
    }

    /// <summary>
    /// Each call builds a new wrapper, so every task holds its own delegate. When T is a value
    /// type, state is boxed here and unboxed by the cast in Invoke.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state);
    }

    /// <summary>
    /// Same typed wrapping, run on the given scheduler with the factory's token and creation
    /// options.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, TaskScheduler scheduler) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, factory.CancellationToken, factory.CreationOptions, scheduler);
    }

    /// <summary>
    /// These creation options replace the factory's; the factory's token and scheduler still apply.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, TaskCreationOptions creationOptions) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, creationOptions);
    }

    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, TaskCreationOptions creationOptions, TaskScheduler scheduler) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, factory.CancellationToken, creationOptions, scheduler);
    }

    /// <summary>
    /// This token replaces the factory's; creation options and scheduler come from the factory.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, CancellationToken cancellationToken) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, cancellationToken);
    }

    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, CancellationToken cancellationToken, TaskScheduler scheduler) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, cancellationToken, factory.CreationOptions, scheduler);
    }

    /// <summary>
    /// Every argument is passed through, so nothing is taken from the factory's defaults.
    /// </summary>
    [DebuggerStepThrough]
    public static Task StartNew<T>(this TaskFactory factory, Action<T> action, T state, CancellationToken cancellationToken, TaskCreationOptions creationOptions, TaskScheduler scheduler) {
      return factory.StartNew(new Action<object>(new ActionWrapper<T>(action).Invoke), state, cancellationToken, creationOptions, scheduler);
    }

    /// <summary>
    /// Function form of the scheduler-only overload; the factory's token and creation options are
    /// used, and the task's result is whatever function returns.
    /// </summary>
    [DebuggerStepThrough]
    public static Task<TResult> StartNew<TResult>(this TaskFactory factory, Func<TResult> function, TaskScheduler scheduler) {
      return factory.StartNew<TResult>(function, factory.CancellationToken, factory.CreationOptions, scheduler);
    }

    /// <summary>
    /// Same wrapping as the Action overloads; the task's Result is the value returned by function,
    /// unchanged.
    /// </summary>
    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state);
    }

    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, TaskScheduler scheduler) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, factory.CancellationToken, factory.CreationOptions, scheduler);
    }

    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, TaskCreationOptions creationOptions) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, creationOptions);
    }

    /// <summary>
    /// These creation options replace the factory's; only the token comes from the factory.
    /// </summary>
    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, TaskCreationOptions creationOptions, TaskScheduler scheduler) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, factory.CancellationToken, creationOptions, scheduler);
    }

    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, CancellationToken cancellationToken) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, cancellationToken);
    }

    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, CancellationToken cancellationToken, TaskScheduler scheduler) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, cancellationToken, factory.CreationOptions, scheduler);
    }

    /// <summary>
    /// Every argument is passed through, so the factory contributes only the call itself.
    /// </summary>
    [DebuggerStepThrough]
    public static Task<TResult> StartNew<T, TResult>(this TaskFactory factory, Func<T, TResult> function, T state, CancellationToken cancellationToken, TaskCreationOptions creationOptions, TaskScheduler scheduler) {
      return factory.StartNew<TResult>(new Func<object, TResult>(new FuncWrapper<T, TResult>(function).Invoke), state, cancellationToken, creationOptions, scheduler);
    }

    /// <summary>
    /// Holds the typed delegate so that Invoke can serve as the Action&lt;object&gt; that StartNew
    /// requires.
    /// </summary>
    private sealed class ActionWrapper<T> {

      private readonly Action<T> action;

      internal ActionWrapper(Action<T> action) {
        this.action = action;
      }

      /// <summary>
      /// The cast succeeds because every public overload passes state typed as T; a null reference
      /// state stays null.
      /// </summary>
      internal void Invoke(object obj) {
        action((T)obj);
      }

    }

    /// <summary>
    /// Holds the typed function so that Invoke can serve as the Func&lt;object, TResult&gt; that
    /// StartNew requires.
    /// </summary>
    private sealed class FuncWrapper<T, TResult> {

      private readonly Func<T, TResult> function;

      internal FuncWrapper(Func<T, TResult> function) {
        this.function = function;
      }

      internal TResult Invoke(object arg) {
        return function((T)arg);
      }

    }

  }

}
