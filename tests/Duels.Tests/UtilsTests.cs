/*
 * Checks utility helpers: the AES try methods return false on unusable input, CloneSerializable
 * copies a list into a new list, and SafeInt64 stores a value whose low 32 bits differ from it
 * while still reading it back.
 */
using System.Collections.Generic;
using System.Reflection;
using Vellatix;
using Xunit;

namespace Duels.Tests
{
    public class UtilsTests
    {
        class Bag
        {
            public List<string> names = new List<string>();
        }

        [Fact]
        public void AESTryMethodsAnswerFalseOnTextTheyCannotTake()
        {
            string result;
            Assert.False(AESUtils.TryDecode("not base64!", "key", out result));
            Assert.False(AESUtils.TryEncode("", "key", out result));
        }

        [Fact]
        public void CloneSerializableCopiesAListsItems()
        {
            var bag = new Bag { names = { "a", "b" } };
            var clone = ReflectionUtils.CloneSerializable(bag);
            Assert.Equal(new[] { "a", "b" }, clone.names);
            Assert.NotSame(bag.names, clone.names);
        }

        [Fact]
        public void SafeInt64KeepsASmallValueMaskedInMemory()
        {
            var safe = new SafeInt64();
            safe.value = 5;
            var stored = (long)typeof(SafeInt64).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(safe);
            // Masks the stored long to its low 32 bits; these must not equal 5, so the plain value
            // is not kept there.
            Assert.NotEqual(5, stored & 0xFFFFFFFF);
            Assert.Equal(5, safe.value);
        }
    }
}
