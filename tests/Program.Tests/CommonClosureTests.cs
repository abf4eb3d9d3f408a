/*
 * Checks that FuncClosure captures its arguments when it is created, returns results through
 * Invoke<T>, and gives default values after Reset or when the closure is a default value.
 */
using System.Collections.Generic;
using CalraBex;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class CommonClosureTests
    {
        [Fact]
        public void FuncClosurePacksArgumentsWhenCreated()
        {
            Assert.Equal(42, FuncClosure.Create<int, int>(x => x * 2, 21).Invoke<int>());

            var seen = new List<string>();
            var v = new Vector3(1, 2, 3);
            var c = FuncClosure.Create<string, Vector3, int>((s, p, n) => seen.Add(s + p.y + n), "a", v, 5);
            // Vector3 is a struct and was copied into the closure, so this change is not seen and
            // the result is "a" + 2 + 5.
            v.y = 9;
            c.Invoke();
            Assert.Equal(new[] { "a25" }, seen);
            Assert.NotNull(c.context);

            var sum = FuncClosure.Create<int, int, int, int, string>((a, b, d, e) => (a + b + d + e).ToString(), 1, 2, 3, 4);
            Assert.Equal("10", sum.Invoke<string>());

            sum.Reset();
            Assert.Null(sum.Invoke<string>());
            Assert.Equal(0, default(FuncClosure).Invoke<int>());
        }
    }
}
