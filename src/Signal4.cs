using System;

/// <summary>
/// A signal with four arguments.
/// </summary>
public class Signal4 : SignalBase
{
	public Signal4(Type type1, Type type2, Type type3, Type type4)
	{
	}

	public virtual void dispatch(object arg1, object arg2, object arg3, object arg4)
	{
		dispatchArguments(arg1, arg2, arg3, arg4);
	}
}
