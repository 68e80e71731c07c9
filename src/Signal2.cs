/*
 * Passes two arguments to SignalBase's dispatch; the constructor's types are not stored, and += or
 * -= change the listener list, then return the same signal.
 */
using System;

/// <summary>
/// A signal with two arguments.
/// </summary>
public class Signal2 : SignalBase
{
	public Signal2(Type type1, Type type2)
	{
	}

	public virtual void dispatch(object arg1, object arg2)
	{
		dispatchArguments(arg1, arg2);
	}

	public static Signal2 operator +(Signal2 signal, Delegate listener)
	{
		signal.add(listener);
		return signal;
	}

	public static Signal2 operator -(Signal2 signal, Delegate listener)
	{
		signal.remove(listener);
		return signal;
	}
}
