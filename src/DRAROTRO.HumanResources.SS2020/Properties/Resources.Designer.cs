namespace DRAROTRO.HumanResources.SS2020.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0"), DebuggerNonUserCode]
    internal class Resources
    {

        static ResourceManager resourceMan;
        static CultureInfo resourceCulture;
        internal Resources() { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("DRAROTRO.HumanResources.SS2020.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string StartPage
        { get { return ResourceManager.GetString("StartPage", resourceCulture); } }

        internal static string WhatsNew { get { return ResourceManager.GetString("WhatsNew", resourceCulture); } }
    }
}
