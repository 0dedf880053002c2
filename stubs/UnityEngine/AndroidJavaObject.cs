// Stand-in for the Unity engine's AndroidJavaObject: no Java runtime here, so each call is printed on standard output.
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial class AndroidJavaObject
    {
        protected string className;

        protected AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            string[] values = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                object arg = args[i];
                values[i] = arg is string ? "\"" + arg + "\"" : Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
            Console.WriteLine("AndroidJava " + className + "." + methodName + "(" + string.Join(", ", values) + ")");
        }
    }
}
