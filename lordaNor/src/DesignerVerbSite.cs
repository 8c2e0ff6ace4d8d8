/*
 * Exposes a component's public instance methods that carry an executable WyExecutableAttribute as
 * designer verbs, and runs the matching method when a verb is clicked. The class acts as the
 * component's ISite, and GetService returns the class itself as IMenuCommandService, which is how
 * a designer host reaches the Verbs list. Verbs are rebuilt by reflection on every read. The click
 * handler repeats the same filter to map a verb's text back to its method, so both loops must
 * apply identical rules. All other members either throw NotSupportedException or return fixed
 * values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;
using lordaNor.Forms.Editor.Attributes;

namespace lordaNor
{
    public sealed class DesignerVerbSite : IMenuCommandService, ISite, IServiceProvider
    {
        /// <summary>
        /// Source of the verbs and target of every invocation; set once in the constructor.
        /// </summary>
        private readonly object _component;
        public DesignerVerbSite(object component)
        {
            _component = component;
        }

        public void AddCommand(MenuCommand command)
        {
            // Only Verbs is supported; registering, finding or running commands through this
            // service throws.
            throw new NotSupportedException();
        }

        public void AddVerb(DesignerVerb verb)
        {
            throw new NotSupportedException();
        }

        public MenuCommand FindCommand(CommandID commandId)
        {
            throw new NotSupportedException();
        }

        public bool GlobalInvoke(CommandID commandId)
        {
            throw new NotSupportedException();
        }

        public void RemoveCommand(MenuCommand command)
        {
            throw new NotSupportedException();
        }

        public void RemoveVerb(DesignerVerb verb)
        {
            throw new NotSupportedException();
        }

        public void ShowContextMenu(CommandID menuId, int x, int y)
        {
            throw new NotSupportedException();
        }

        public DesignerVerbCollection Verbs
        {
            get
            {
                var verbsCollection = new DesignerVerbCollection();
                MethodInfo[] methodInfos = _component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
                foreach (MethodInfo methodInfo in methodInfos)
                {
                    object[] attributes1 = methodInfo.GetCustomAttributes(typeof(WyExecutableAttribute), true);
                    if (attributes1 == null || attributes1.Length == 0) continue;
                    // Only the first WyExecutableAttribute is checked; a method marked with
                    // IsExecutable false gets no verb.
                    if (!((WyExecutableAttribute)attributes1[0]).IsExecutable) continue;
                    string name = methodInfo.Name;
                    object[] attributes = methodInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                    if (attributes != null && attributes.Length > 0)
                    {
                        // When present, the DisplayName becomes the verb text, and the click
                        // handler matches on that text.
                        name = ((DisplayNameAttribute)attributes[0]).DisplayName;
                    }

                    // Every verb shares one handler, and nothing links a verb to its method except
                    // its text.
                    verbsCollection.Add(new DesignerVerb(name, VerbEventHandler));
                }
                return verbsCollection;
            }
        }

        private void VerbEventHandler(object sender, EventArgs e)
        {
            var verb = sender as DesignerVerb;
            MethodInfo[] methodInfos = _component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
            foreach (MethodInfo methodInfo in methodInfos)
            {
                object[] attributes1 = methodInfo.GetCustomAttributes(typeof(WyExecutableAttribute), true);
                if (attributes1 == null || attributes1.Length == 0) continue;
                if (!((WyExecutableAttribute)attributes1[0]).IsExecutable) continue;
                string name = methodInfo.Name;
                object[] attributes = methodInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    name = ((DisplayNameAttribute)attributes[0]).DisplayName;
                }

                // If two methods share a display name, the first in GetMethods order runs, because
                // the loop stops after one call; a sender that is not a DesignerVerb runs nothing.
                if (verb != null && verb.Text == name)
                {
                    // The call passes no arguments, so a method with parameters throws; exceptions
                    // from the method are not caught here.
                    methodInfo.Invoke(_component, null);
                    break;
                }
            }
        }

        public IComponent Component
        {
            // ISite.Component does not return the wrapped object; reading it throws.
            get { throw new NotSupportedException(); }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return true; }
        }

        public string Name
        {
            // Name always reads as empty, and assignments are ignored.
            get { return ""; }
            set { }
        }

        public object GetService(Type serviceType)
        {
            // Any other service request gets null, so only menu commands are offered through this
            // site.
            if (serviceType == typeof(IMenuCommandService)) return this;

            return null;
        }
    }
}
