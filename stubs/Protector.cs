// A stand-in for the runtime of the protector that the shipped program was run through. Its
// calls hide the code's own strings and objects or guard it, and nothing of them can be had:
// these members guard, hide and decode nothing and hold no text. They do nothing, or hand back
// what they are given.
using System;

namespace RALREMEX.Internal
{
    public static class ContextInfo
    {
        public static void StopList() { }

        public static void StopList(string name) { }
    }
}

namespace WELROTEC
{
    public partial class streams
    {
        delegate void DatabaseInfo();

        void ObtainInfo() { }

        static object MapInfo(int first, int second, int third) { return null; }

        static void CommInfo(object value, DatabaseInfo callback) { }

        static void ResultGlobal() { }

        static void InitGlobal() { }

        static object SearchDispatcher() { return new object(); }

        static object SortDispatcher(object value) { return value; }

        static object HideInfo() { return null; }

        static object NodeInfo(object key, Type type) { return null; }
    }

    public partial class hosts
    {
        static bool VisitDispatcher() { return false; }

        static void InvokeDispatcher() { }

        static object LoginDispatcher() { return null; }

        static object ConnectDispatcher(object value) { return value; }

        static object PublishDispatcher(int value) { return value; }

        static object GetDispatcher(object value, object key) { return value; }

        static object HideInfo() { return null; }

        static object NodeInfo(object key, Type type) { return null; }
    }
}
