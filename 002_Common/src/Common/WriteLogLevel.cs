/*
 * Two log-writing levels: AssertAndExpException is zero and AddError is one.
 */
namespace Common
{
    public enum WriteLogLevel
    {
        AssertAndExpException = 0,
        AddError = 1,
    }
}
