// Stand-in for Unity's Android Java bridge. There is no device: no Java object exists behind these,
// calls do nothing, and object-typed results are fresh stand-ins.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args)
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        /// <summary>
        /// A new stand-in AndroidJavaObject when T is AndroidJavaObject, otherwise default(T).
        /// </summary>
        public T CallStatic<T>(string methodName, params object[] args)
        {
            return StandIn<T>();
        }

        /// <summary>
        /// A new stand-in AndroidJavaObject when T is AndroidJavaObject, otherwise default(T).
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            return StandIn<T>();
        }

        private static T StandIn<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("java.lang.Object");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
