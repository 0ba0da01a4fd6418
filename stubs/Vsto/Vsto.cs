// Stands in for the VSTO runtime, which can't run here: only the members that the add-in's
// generated code calls, doing what the runtime does for them. The host (stubs/Outlook) plays
// the VSTO loader and serves Outlook's Application through the IServiceProvider.
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.VisualStudio.Tools.Applications.Runtime
{
    /// <summary>Marks the add-in's entry class, the one the loader constructs.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class StartupObjectAttribute : Attribute
    {
        public StartupObjectAttribute(int index) { Index = index; }
        public int Index { get; private set; }
    }
}

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
    }

    public abstract class RibbonCollectionBase
    {
        private readonly RibbonFactory factory;

        protected RibbonCollectionBase(RibbonFactory factory) { this.factory = factory; }

        /// <summary>The collection of ribbons shown in one window (an Explorer or Inspector).</summary>
        protected T GetRibbonContextCollection<T>(object context) where T : RibbonCollectionBase
        {
            return (T)Activator.CreateInstance(typeof(T), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { factory }, null);
        }
    }
}

namespace Microsoft.Office.Tools.Outlook
{
    public class Factory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory() { return ribbonFactory; }
    }

    public interface IFormRegion
    {
    }

    public abstract class FormRegionCollectionBase
    {
        protected FormRegionCollectionBase(IList<IFormRegion> list) { List = list; }

        public IList<IFormRegion> List { get; private set; }
    }

    /// <summary>
    /// The add-in's base class. The loader calls Initialize, FinishInitialization (which raises
    /// Startup) and, on quit, OnShutdown (which raises Shutdown).
    /// </summary>
    public abstract class OutlookAddInBase
    {
        private readonly IServiceProvider serviceProvider;

        protected OutlookAddInBase(Factory factory, IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        public event EventHandler Startup;
        public event EventHandler Shutdown;

        public virtual void Initialize() { }

        public virtual void FinishInitialization() { OnStartup(); }

        protected virtual void OnStartup()
        {
            if (Startup != null) Startup(this, EventArgs.Empty);
        }

        public virtual void OnShutdown()
        {
            if (Shutdown != null) Shutdown(this, EventArgs.Empty);
        }

        /// <summary>The ribbon object that Office asks for GetCustomUI; null when the add-in has none.</summary>
        public virtual object CreateRibbonExtensibilityObject() { return null; }

        /// <summary>The host's object of the given type, as the host serves it.</summary>
        protected T GetHostItem<T>(Type type, string primaryCookie)
        {
            return (T)serviceProvider.GetService(type);
        }
    }
}
