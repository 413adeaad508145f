using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("PPTshare Desktop")]
[assembly: AssemblyDescription("Library of PowerPoint presentations and slides")]
[assembly: AssemblyCompany("Valbetro")]
[assembly: AssemblyProduct("PPTshare Desktop")]
[assembly: AssemblyCopyright("Copyright © Valbetro")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.1.0.0")]
[assembly: AssemblyFileVersion("2.1.0.0")]
