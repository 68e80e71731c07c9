/*
 * Adapts an Action<T> to the ICallable interface used for signal listeners, casting the first call
 * argument to T and returning null.
 */
using System;
using Boo.Lang;

public class SignalCallable<T> : ICallable
{
	private readonly Action<T> handler;
	
	public SignalCallable(Action<T> handler)
	{
		this.handler = handler;
	}
	
	public object Call(object[] args)
	{
		this.handler((T)args[0]);
		return null;
	}
	
	/// <summary>
	/// Wrappers compare equal when their delegates are equal, so two wrappers built separately from
	/// the same method and target match.
	/// </summary>
	public override bool Equals(object obj)
	{
		SignalCallable<T> other = obj as SignalCallable<T>;
		return other != null && Equals(this.handler, other.handler);
	}
	
	public override int GetHashCode()
	{
		return this.handler != null ? this.handler.GetHashCode() : 0;
	}
}
