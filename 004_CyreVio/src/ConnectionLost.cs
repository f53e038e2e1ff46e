using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace CyreVio
{
    /// <summary>
    /// Summary description for Connection Lost delegate.
    /// </summary>
    [ComVisible(false)]
    public delegate void ConnectionLostEventDelegate();
}
