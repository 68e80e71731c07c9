using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ICallable = Boo.Lang.ICallable;

/// <summary>
/// Listener list shared by Signal0..Signal4. A listener is an ICallable or a delegate. remove finds
/// a listener by Equals (delegates by method and target), so a fresh wrapper of the same method
/// removes the one added earlier; a listener already added is not added again.
/// dispatch calls the listeners of a snapshot, so handlers may add or remove listeners while it runs;
/// addOnce listeners are dropped before their first call.
/// </summary>
public abstract class SignalBase
{
	private sealed class Listener
	{
		public object callback;
		public bool once;
	}

	private readonly List<Listener> listeners = new List<Listener>();

	public virtual int numListeners
	{
		get { return listeners.Count; }
	}

	public virtual object add(ICallable listener) { return addListener(listener, false); }

	public virtual object add(Delegate listener) { return addListener(listener, false); }

	public virtual object add(Action listener) { return addListener(listener, false); }

	public virtual object addOnce(ICallable listener) { return addListener(listener, true); }

	public virtual object addOnce(Delegate listener) { return addListener(listener, true); }

	public virtual object addOnce(Action listener) { return addListener(listener, true); }

	public virtual object addOnce(Func<object> listener) { return addListener(listener, true); }

	public virtual void remove(ICallable listener) { removeListener(listener); }

	public virtual void remove(Delegate listener) { removeListener(listener); }

	public virtual void remove(Action listener) { removeListener(listener); }

	public virtual void removeAll()
	{
		listeners.Clear();
	}

	protected object addListener(object callback, bool once)
	{
		if (listeners.Exists(listener => sameListener(listener.callback, callback)))
		{
			return this;
		}
		listeners.Add(new Listener { callback = callback, once = once });
		return this;
	}

	protected void removeListener(object callback)
	{
		int index = listeners.FindIndex(listener => sameListener(listener.callback, callback));
		if (index >= 0)
		{
			listeners.RemoveAt(index);
		}
	}

	/// <summary>
	/// ICallables get the arguments as dispatched. A delegate gets as many as it takes: extra ones are
	/// dropped, and missing ones or ones of another type are passed as the default.
	/// </summary>
	protected void dispatchArguments(params object[] args)
	{
		foreach (Listener listener in listeners.ToArray())
		{
			if (listener.once)
			{
				listeners.Remove(listener);
			}
			ICallable callable = listener.callback as ICallable;
			if (callable != null)
			{
				callable.Call(args);
			}
			else
			{
				invoke((Delegate)listener.callback, args);
			}
		}
	}

	private static bool sameListener(object added, object other)
	{
		Delegate addedDelegate = added as Delegate;
		Delegate otherDelegate = other as Delegate;
		if (addedDelegate != null && otherDelegate != null)
		{
			return addedDelegate.Method == otherDelegate.Method && Equals(addedDelegate.Target, otherDelegate.Target);
		}
		return Equals(added, other);
	}

	private static void invoke(Delegate listener, object[] args)
	{
		ParameterInfo[] parameters = listener.Method.GetParameters();
		object[] fitted = new object[parameters.Length];
		for (int i = 0; i < parameters.Length; i++)
		{
			Type type = parameters[i].ParameterType;
			object arg = i < args.Length ? args[i] : null;
			if (arg != null && !type.IsInstanceOfType(arg))
			{
				arg = arg is IConvertible && type.IsPrimitive ? Convert.ChangeType(arg, type, CultureInfo.InvariantCulture) : null;
			}
			fitted[i] = arg == null && type.IsValueType ? Activator.CreateInstance(type) : arg;
		}
		try
		{
			listener.DynamicInvoke(fitted);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}
}
