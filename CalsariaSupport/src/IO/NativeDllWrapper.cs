/*
 * Base for classes that bind functions of a native library at run time: the constructor checks the
 * file exists, loads it with LoadLibrary and hands the module handle to the derived LoadMethods,
 * which can turn exported names into delegates through GetDelegate. FreeDll calls FreeMethods
 * before FreeLibrary so derived code drops its delegates before the module is unloaded.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Calsaria.Support.IO
{
    public abstract class NativeDllWrapper
    {
        public string DllPath
        {
            get;
            private set;
        }
        private IntPtr _dllPointer;

        public NativeDllWrapper( string dllPath )
        {
            DllPath = dllPath;
            LoadDll( dllPath );
        }

        private void LoadDll( string dllPath )
        {
            if ( !File.Exists( dllPath ) )
            {
                throw new FileNotFoundException( "Cannot load dll from path: " + dllPath );
            }
            _dllPointer = NativeMethods.LoadLibrary( dllPath );
            // Called from the base constructor, so it runs before the derived constructor's body.
            LoadMethods( _dllPointer );
        }

        public abstract void LoadMethods( IntPtr dllPointer );
        public abstract void FreeMethods();
        public void FreeDll()
        {
            FreeMethods();
            NativeMethods.FreeLibrary( _dllPointer );
        }

        protected Delegate GetDelegate( IntPtr ptr, string procedureName, Type t )
        {
            IntPtr pFunc = NativeMethods.GetProcAddress( ptr, procedureName );
            var returnValue = Marshal.GetDelegateForFunctionPointer( pFunc, t );
            return returnValue;
        }

        protected static class NativeMethods
        {
            [DllImport("kernel32.dll")]
            public static extern IntPtr LoadLibrary( string dllToLoad );

            [DllImport("kernel32.dll")]
            public static extern IntPtr GetProcAddress( IntPtr hModule, string procedureName );

            [DllImport("kernel32.dll")]
            public static extern bool FreeLibrary( IntPtr hModule );
        }
    }

}
