// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no device, so
// each call prints what it would ask of Android, e.g. "[Android] android.os.Vibrator.cancel()",
// and gives a new stand-in object (for an AndroidJavaObject result) or the default value.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // The Java class name, or the expression that gave this object.
        internal readonly string label;

        internal AndroidJavaObject(string label)
        {
            this.label = label;
        }

        public void Call(string methodName, params object[] args)
        {
            Ask(methodName + "(" + Format(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(Ask(methodName + "(" + Format(args) + ")"));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(Ask(fieldName));
        }

        string Ask(string member)
        {
            string expression = label + "." + member;
            Console.WriteLine("[Android] " + expression);
            return expression;
        }

        static T Result<T>(string expression)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(expression);
            }
            if (typeof(T) == typeof(AndroidJavaClass))
            {
                return (T)(object)new AndroidJavaClass(expression);
            }
            return default(T);
        }

        static string Format(object[] args)
        {
            if (args == null)
            {
                return string.Empty;
            }
            return string.Join(", ", args.Select(FormatOne));
        }

        static string FormatOne(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string s)
            {
                return "\"" + s + "\"";
            }
            if (arg is IEnumerable list)
            {
                return "[" + string.Join(", ", list.Cast<object>().Select(FormatOne)) + "]";
            }
            return Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
