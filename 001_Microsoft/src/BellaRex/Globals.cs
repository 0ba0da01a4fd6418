using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.VisualStudio.Tools.Applications;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using msoShared = Microsoft.Office.Core;
using vstoOutlook = Microsoft.Office.Tools.Outlook;
using outlook = Microsoft.Office.Interop.Outlook;

#pragma warning disable 1591

namespace BellaRex
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "12.0.0.0")]

    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed partial class Globals
    {
        private Globals()
        {
        }

        internal static ThisAddIn ThisAddIn
        {
            get
            {
                return Globals._ThisAddIn;
            }
            set
            {
                if ((Globals._ThisAddIn == null))
                {
                    Globals._ThisAddIn = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }

        internal static Microsoft.Office.Tools.Outlook.Factory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                if ((_factory == null))
                {
                    _factory = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }

        private static ThisRibbonCollection _ThisRibbonCollection;

        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if ((_ThisRibbonCollection == null))
                {
                    _ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return _ThisRibbonCollection;
            }
        }

        internal static ThisFormRegionCollection FormRegions
        {
            get
            {
                if ((_ThisFormRegionCollection == null))
                {
                    _ThisFormRegionCollection = new ThisFormRegionCollection(ThisAddIn.GetFormRegions());
                }
                return _ThisFormRegionCollection;
            }
        }
    }
}

#pragma warning restore 1591
