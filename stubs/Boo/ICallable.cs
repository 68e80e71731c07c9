// Stand-in for the Boo language runtime (Boo.Lang): the callable interface that Boo and the
// decompiled scripts use for callbacks and signal listeners.
namespace Boo.Lang
{
    public interface ICallable
    {
        object Call(object[] args);
    }
}
