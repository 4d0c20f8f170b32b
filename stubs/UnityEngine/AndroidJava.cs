// Stand-in for Unity's Android Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java VM here, so it
// acts as a device whose Java side answers nothing: calls are written to the log and do nothing, reads give defaults.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Java: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Call(methodName, args);
        }

        // A Java object read from a static field is a blank object named after it; any other value is the default.
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(FieldType);
        }

        public void Dispose()
        {
            // no Java reference is held, so there is nothing to release
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
