using System;

namespace Valtanix
{
    /// <summary>
    /// A service that Core initializes at its start and deinitializes at its stop.
    /// </summary>
    public abstract class CoreService
    {
        public bool IsInitialized { get; private set; }

        protected abstract void Initialize();

        protected abstract void Deinitialize();

        /// <summary>
        /// IsInitialized is set first, so handlers that Initialize raises already read true.
        /// </summary>
        internal void InitializeService()
        {
            IsInitialized = true;
            Initialize();
        }

        internal void DeinitializeService()
        {
            Deinitialize();
            IsInitialized = false;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RequiredServicesAttribute : Attribute
    {
        public RequiredServicesAttribute(params Type[] services)
        {
            Services = services;
        }

        public Type[] Services { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class InitializeAfterServicesAttribute : Attribute
    {
        public InitializeAfterServicesAttribute(params Type[] services)
        {
            Services = services;
        }

        public Type[] Services { get; private set; }
    }

    /// <summary>
    /// The service's former full type name, so data saved under that name still finds it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class FormerlyKnownAsAttribute : Attribute
    {
        public FormerlyKnownAsAttribute(string formerName)
        {
            FormerName = formerName;
        }

        public string FormerName { get; private set; }
    }
}
