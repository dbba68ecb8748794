// Stand-in for UnityEngine.Assertions (Unity engine), written from its callers: a failed assertion is logged as an
// assertion (or thrown when Assert.raiseExceptions is set), as Unity does by default.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        readonly string m_UserMessage;
        public AssertionException(string message, string userMessage) : base(message) { m_UserMessage = userMessage; }
        public override string Message { get { return m_UserMessage == null ? base.Message : base.Message + "\n" + m_UserMessage; } }
    }

    public static class Assert
    {
        public static bool raiseExceptions = false;

        static void Fail(string message, string userMessage)
        {
            if (raiseExceptions) throw new AssertionException(message, userMessage);
            Debug.LogAssertion(message + (userMessage != null ? "\n" + userMessage : ""));
        }

        static bool IsNullValue(object value) { return value == null || (value is Object o && !o); }

        public static void IsTrue(bool condition) { IsTrue(condition, null); }
        public static void IsTrue(bool condition, string message) { if (!condition) Fail("Assertion failure. Value was False\nExpected: True", message); }
        public static void IsFalse(bool condition) { IsFalse(condition, null); }
        public static void IsFalse(bool condition, string message) { if (condition) Fail("Assertion failure. Value was True\nExpected: False", message); }
        public static void IsNull<T>(T value) where T : class { IsNull(value, null); }
        public static void IsNull<T>(T value, string message) where T : class { if (!IsNullValue(value)) Fail("Assertion failure. Value was not Null\nExpected: Null", message); }
        public static void IsNull(Object value, string message) { if (value) Fail("Assertion failure. Value was not Null\nExpected: Null", message); }
        public static void IsNotNull<T>(T value) where T : class { IsNotNull(value, null); }
        public static void IsNotNull<T>(T value, string message) where T : class { if (IsNullValue(value)) Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message); }
        public static void IsNotNull(Object value, string message) { if (!value) Fail("Assertion failure. Value was Null\nExpected: Value was not Null", message); }
        public static void AreEqual<T>(T expected, T actual) { AreEqual(expected, actual, null); }
        public static void AreEqual<T>(T expected, T actual, string message)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
                Fail("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreEqual(Object expected, Object actual, string message)
        {
            if (expected != actual) Fail("Assertion failure. Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
        public static void AreNotEqual<T>(T expected, T actual) { AreNotEqual(expected, actual, null); }
        public static void AreNotEqual<T>(T expected, T actual, string message)
        {
            if (EqualityComparer<T>.Default.Equals(expected, actual))
                Fail("Assertion failure. Values are equal.\nExpected: " + expected + " != " + actual, message);
        }
        public static void AreApproximatelyEqual(float expected, float actual) { AreApproximatelyEqual(expected, actual, 1E-05f, null); }
        public static void AreApproximatelyEqual(float expected, float actual, string message) { AreApproximatelyEqual(expected, actual, 1E-05f, message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance) { AreApproximatelyEqual(expected, actual, tolerance, null); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance, string message)
        {
            if (Math.Abs(expected - actual) > tolerance)
                Fail("Assertion failure. Values are not close enough.\nExpected: " + expected + " == " + actual, message);
        }
    }
}
