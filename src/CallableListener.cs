/*
 * Adapts an Action<T> to ICallable by casting the first argument to T. Equality is defined by the
 * wrapped delegate, so a new wrapper around the same method can remove one that was added earlier.
 */
using System;
using Boo.Lang;

public sealed class CallableListener<T> : ICallable
{
  private readonly Action<T> listener;

  public CallableListener(Action<T> listener)
  {
    this.listener = listener;
  }

  public object Call(object[] args)
  {
    listener((T)args[0]);
    return null;
  }

  public override bool Equals(object obj)
  {
    var other = obj as CallableListener<T>;
    return other != null && object.Equals(listener, other.listener);
  }

  public override int GetHashCode()
  {
    return listener == null ? 0 : listener.GetHashCode();
  }
}
