/*
 * Pump runs engine frames until a condition holds or the time limit fails the test; Has, Get and
 * Set find a named field by reflection on the object's type or any base type.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>The tests' one frame pump and their one reflection access to a script's serialized fields.</summary>
    public static class TestKit
    {
        /// <summary>Runs frames until the condition holds, the network answering meanwhile in real time.</summary>
        public static void Pump(Func<bool> condition, int milliseconds = 5000)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                // The condition is tested before this check, so one already true returns at once;
                // otherwise the test fails after the limit, 5000 ms by default.
                Assert.True(clock.ElapsedMilliseconds < milliseconds, "timed out");
                EngineLoop.RunFrame();
                System.Threading.Thread.Sleep(1);
            }
        }

        public static bool Has(object target, string field) => target != null && Field(target.GetType(), field) != null;

        public static T Get<T>(object target, string field) => (T)(Field(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field)).GetValue(target);

        public static void Set(object target, string field, object value) => (Field(target.GetType(), field) ?? throw new MissingFieldException(target.GetType().Name, field)).SetValue(target, value);

        static FieldInfo Field(Type type, string name)
        {
            // Walking BaseType with DeclaredOnly also finds private fields declared on base
            // classes, which GetField on the derived type misses.
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }
    }
}
