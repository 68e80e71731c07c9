/*
 * Adapts a delegate to Boo's ICallable; two wrappers are equal when their wrapped delegates are
 * equal.
 */
using System;
using Boo.Lang;

[Serializable]
public class CallableDelegate : ICallable
{
	private readonly Delegate target;

	public CallableDelegate(Delegate target)
	{
		this.target = target;
	}

	public object Call(object[] args)
	{
		int count = target.Method.GetParameters().Length;
		// Surplus arguments are cut off: called with three args, a two-parameter delegate gets
		// only the first two.
		return target.DynamicInvoke(args.Length > count ? args[..count] : args);
	}

	public override bool Equals(object obj)
	{
		CallableDelegate other = obj as CallableDelegate;
		return other != null && Equals(target, other.target);
	}

	public override int GetHashCode()
	{
		return target != null ? target.GetHashCode() : 0;
	}
}
