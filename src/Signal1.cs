using System;

/// <summary>
/// A signal with one argument. The Action&lt;dynamic&gt; overloads take implicitly typed one-argument
/// lambdas; typed method groups and delegates go to the base class overloads.
/// </summary>
public class Signal1 : SignalBase
{
	public Signal1(Type type)
	{
	}

	public virtual object add(Action<dynamic> listener) { return addListener(listener, false); }

	public virtual object addOnce(Action<dynamic> listener) { return addListener(listener, true); }

	public virtual void remove(Action<dynamic> listener) { removeListener(listener); }

	public virtual void dispatch(object arg)
	{
		dispatchArguments(arg);
	}

	public static Signal1 operator +(Signal1 signal, Delegate listener)
	{
		signal.add(listener);
		return signal;
	}

	public static Signal1 operator -(Signal1 signal, Delegate listener)
	{
		signal.remove(listener);
		return signal;
	}
}
