/*
 * Base of the application's forms. A form that calls SetupPersistWindowState gets its position (and
 * size and window state unless positionOnly) remembered under its own key below one registry
 * root; the PersistWindowState component of CalsariaSupport does the saving and restoring.
 * ResetAllPersistantWindowStates deletes that root, so every form opens with its designed bounds.
 */
using System.Windows.Forms;
using Calsaria.Support.Forms;
using lordaNor.Elements;
using Microsoft.Win32;

namespace lordaNor.Forms
{
    public class WyFormBase : Form
    {
        private const string _RegistryRoot = @"Software\Calsaria\lordaNor\WindowStates";

        private PersistWindowState _persistWindowState;

        /// <summary>
        /// Must be called before the form loads, because the stored bounds are applied on Load.
        /// </summary>
        protected void SetupPersistWindowState(string key, bool positionOnly)
        {
            if (_persistWindowState != null) return;
            _persistWindowState = new PersistWindowState(_RegistryRoot + @"\" + key, this, positionOnly);
        }

        /// <summary>
        /// An element's window is stored per project, program and element, so two charts of one
        /// program or the same element id in another project keep their own places.
        /// </summary>
        protected void SetupPersistWindowState(IWyDynamElement element, bool positionOnly)
        {
            WyProgram program = element.Program;
            string projectName = program?.Project?.Name ?? "";
            long programId = program?.ProgramId ?? 0;
            SetupPersistWindowState($"{projectName}_{programId}_{element.ElementId}", positionOnly);
        }

        public static void ResetAllPersistantWindowStates()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(_RegistryRoot))
            {
                if (key == null) return;
            }
            Registry.CurrentUser.DeleteSubKeyTree(_RegistryRoot);
        }
    }
}
