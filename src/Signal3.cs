using System;

/// <summary>
/// A signal with three arguments.
/// </summary>
public class Signal3 : SignalBase
{
	public Signal3(Type type1, Type type2, Type type3)
	{
	}

	public virtual void dispatch(object arg1, object arg2, object arg3)
	{
		dispatchArguments(arg1, arg2, arg3);
	}
}
