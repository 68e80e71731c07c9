/*
 * Drives Signal0, Signal1 and Signal2 through a Recorder whose handlers write each call into a
 * list, so every test ends by comparing exact call sequences. Listeners are added and removed
 * through several wrapper types, added once or twice, remove themselves mid-dispatch, or take
 * fewer or differently typed parameters than the signal sends.
 */
using System;
using System.Collections.Generic;
using Quaggles.UnityScript;
using Xunit;

public class SignalTests
{
    /// <summary>
    /// Each handler appends what it received, or "nothing" for the parameterless one, so both which
    /// handlers ran and with what value can be asserted in order.
    /// </summary>
    private class Recorder
    {
        public readonly List<object> calls = new List<object>();

        public void onValue(string value) { calls.Add(value); }

        public void onNothing() { calls.Add("nothing"); }

        public void onFirst(string first) { calls.Add(first); }

        public void onMatch(Recorder match) { calls.Add(match); }
    }

    [Fact]
    public void AFreshWrapperOfTheSameMethodRemovesTheListener()
    {
        var removed = new Recorder();
        var kept = new Recorder();
        var signal = new Signal1(typeof(string));
        signal.add(new CallableDelegate(new Action<string>(removed.onValue)));
        signal.add(new SignalCallable<string>(removed.onValue));
        signal.add(new CallableListener<string>(removed.onValue));
        signal.add(new RuntimeServices.FunctionReference(removed.onValue));
        signal.add(removed.onValue);
        signal.add(new Function1(removed.onNothing));
        signal += removed.onFirst;
        // The same method on another instance must still receive the dispatch, so removal has to
        // match the target object and not the method alone.
        signal.add(kept.onValue);

        // Each remove builds a new wrapper, and onNothing goes in as a Function1 but comes out by
        // method group, so removal cannot depend on the wrapper object being the one that was
        // added.
        signal.remove(new CallableDelegate(new Action<string>(removed.onValue)));
        signal.remove(new SignalCallable<string>(removed.onValue));
        signal.remove(new CallableListener<string>(removed.onValue));
        signal.remove(new RuntimeServices.FunctionReference(removed.onValue));
        signal.remove(new Action<string>(removed.onValue));
        signal.remove(removed.onNothing);
        signal -= removed.onFirst;
        signal.dispatch("sent");

        Assert.Empty(removed.calls);
        Assert.Equal(new object[] { "sent" }, kept.calls);
    }

    [Fact]
    public void HandlersMayRemoveThemselvesWhileTheSignalDispatches()
    {
        var signal = new Signal0();
        var after = new Recorder();
        int selfRemovingCalls = 0;
        Action selfRemoving = null;
        // Declared as null first so the lambda can refer to itself; it removes a fresh wrapper of
        // itself while the dispatch is still walking the listeners.
        selfRemoving = () => { selfRemovingCalls++; signal.remove(new CallableDelegate(selfRemoving)); };
        signal.add(new CallableDelegate(selfRemoving));
        signal.add(after.onNothing);

        // The first dispatch runs both handlers and the second runs only after, so
        // selfRemovingCalls ends at 1, after.calls at 2 and one listener remains.
        signal.dispatch();
        signal.dispatch();

        Assert.Equal(1, selfRemovingCalls);
        Assert.Equal(2, after.calls.Count);
        Assert.Equal(1, signal.numListeners);
    }

    [Fact]
    public void AddOnceListenersRunOnceAndARepeatedAddIsIgnored()
    {
        var signal = new Signal1(typeof(string));
        var once = new Recorder();
        var twice = new Recorder();
        signal.addOnce(new CallableDelegate(new Action<string>(once.onValue)));
        signal.add(twice.onValue);
        // The repeated add is ignored, so twice records "first" only once, and the one remove
        // takes it off before the second dispatch.
        signal.add(twice.onValue);

        signal.dispatch("first");
        signal.remove(twice.onValue);
        signal.dispatch("second");

        Assert.Equal(new object[] { "first" }, once.calls);
        Assert.Equal(new object[] { "first" }, twice.calls);
    }

    [Fact]
    public void AListenerGetsOnlyTheArgumentsItTakes()
    {
        var listener = new Recorder();
        // PracticeResult.replayMatch dispatches the match to FinishTrainingSystem's replay(), which takes none.
        var replayMatch = new Signal1(typeof(Recorder));
        replayMatch.add(new CallableDelegate(new Action(listener.onNothing)));
        replayMatch.dispatch(listener);
        var pair = new Signal2(typeof(string), typeof(bool));
        pair.add(listener.onFirst);
        pair.dispatch("first", true);
        // An argument of another type than the listener's reaches it as null.
        var mixed = new Signal1(typeof(string));
        mixed.add(listener.onMatch);
        mixed.dispatch("not a match");

        // Trace: onNothing drops the match, onFirst keeps the string and drops true, and onMatch
        // receives null in place of the string.
        Assert.Equal(new object[] { "nothing", "first", null }, listener.calls);
    }
}
