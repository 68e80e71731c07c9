/// <summary>
/// A signal without arguments.
/// </summary>
public class Signal0 : SignalBase
{
	/// <summary>
	/// Registers through the base list, which skips duplicates, so returning the same signal keeps
	/// signal += listener pointing at it.
	/// </summary>
	public virtual void dispatch()
	{
		dispatchArguments();
	}

	public static Signal0 operator +(Signal0 signal, System.Delegate listener)
	{
		signal.add(listener);
		return signal;
	}

	public static Signal0 operator -(Signal0 signal, System.Delegate listener)
	{
		signal.remove(listener);
		return signal;
	}
}
