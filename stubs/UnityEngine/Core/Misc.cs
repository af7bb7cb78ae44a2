// Stand-in for small engine pieces (UnityEngine): inspector attributes, ScriptableObject, Debug, Screen, SystemInfo, WWWForm.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// These constructors drop their arguments, unlike Unity, whose attributes keep them in fields
    /// such as min, max and tooltip.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }

    /// <summary>AddComponent adds the named components first when the object lacks them.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type type) { m_Type0 = type; }
        public RequireComponent(Type type, Type type2) { m_Type0 = type; m_Type1 = type2; }
        public RequireComponent(Type type, Type type2, Type type3) { m_Type0 = type; m_Type1 = type2; m_Type2 = type3; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var o = (ScriptableObject)Cloner.New(type);
            o.name = "";
            return o;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// These are plain writable fields here, while in Unity they are read-only properties, so
        /// assigning them only compiles against this stub.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public static class SystemInfo
    {
        /// <summary>Settable by the host (e.g. "Android OS API-26").</summary>
        public static string operatingSystem = Environment.OSVersion.VersionString;
    }

    /// <summary>A form of fields for a web request; kept as plain data.</summary>
    public class WWWForm
    {
        public readonly Dictionary<string, byte[]> binaryData = new Dictionary<string, byte[]>();
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null) { binaryData[fieldName] = contents; }
    }
}
