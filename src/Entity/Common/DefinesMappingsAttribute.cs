using System;

namespace DALRIVIK.Lead.HHLPSS.Entity.Common
{
    /// <summary>
    /// Names the static method of a class that registers its AutoMapper maps.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefinesMappingsAttribute : Attribute
    {
        public DefinesMappingsAttribute(string methodName)
        {
            MethodName = methodName;
        }

        public string MethodName { get; }
    }
}
