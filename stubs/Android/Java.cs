// Stand-in for Mono.Android's Java bindings: the base object every Android type derives from, and Java strings.
using System;

namespace Java.Lang
{
    /// <summary>
    /// Base of the Android types; disposing releases nothing here.
    /// </summary>
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public interface ICharSequence
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;
    }
}
