// Stand-in for the Unity engine's AndroidJavaClass: a Java class by name whose static calls are printed (see AndroidJavaObject).
namespace UnityEngine
{
    public partial class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
