/*
 * A property grid with a fixed font, no toolbar, and a filter that shows only members marked
 * editable, executable or both. When the selection changes, each selected IWyDynamElement
 * refreshes its read-only properties. The layout stacks the description panel, at a set height,
 * and the commands panel up from the bottom, then gives the rest to the property list. Under Mono
 * the layout step is skipped.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lordaNor.Elements;
using lordaNor.Forms.Editor;
using lordaNor.Forms.Editor.Attributes;

namespace lordaNor.Controls
{
    internal class WyPropertyGrid : PropertyGrid
    {
        protected override void OnSelectedObjectsChanged(EventArgs e)
        {
            base.OnSelectedObjectsChanged(e);
            foreach (Object o in this.SelectedObjects)
            {
                IWyDynamElement dynElement = o as IWyDynamElement;

                // Selected objects that are not IWyDynamElement are skipped.
                dynElement?.UpdateReadOnlyProperties();
            }
        }

        private static readonly Font _Font = new Font("M+ 1p regular", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);

        /// <summary>
        /// The setter ignores its value, so every instance keeps this font.
        /// </summary>
        public sealed override Font Font
        {
            get => _Font;
            set { }
        }

        [DefaultValue(false)]
        public override bool CommandsVisibleIfAvailable
        {
            get => base.CommandsVisibleIfAvailable;
            set => base.CommandsVisibleIfAvailable = value;
        }

        [DefaultValue(false)]
        public override bool ToolbarVisible
        {
            // The getter always returns false and the setter always writes false, so the toolbar
            // cannot be shown.
            get => false;
            set => base.ToolbarVisible = false;
        }

        /// <summary>
        /// Pixel height given to the description panel in OnLayout. Setting it triggers a new
        /// layout.
        /// </summary>
        private int _descriptionControlHeight = 120;

        [DefaultValue(120)]
        public int DescriptionControlHeight
        {
            get => _descriptionControlHeight;
            set
            {
                _descriptionControlHeight = value;
                PerformLayout();
            }
        }

        [DefaultValue(true)]
        public bool ShowEditableProperties
        {
            // Both flags are read back from the one BrowsableAttributes collection. Each setter
            // rebuilds the whole collection and carries over the other flag.
            get { return this.BrowsableAttributes.Contains(WyEditableAttribute.Yes);}
            set { this.SetupBrowsableAttributes(value, this.ShowExecutableMethods); }
        }

        [DefaultValue(false)]
        public bool ShowExecutableMethods
        {
            get { return this.BrowsableAttributes.Contains(WyExecutableAttribute.Yes); }
            set { this.SetupBrowsableAttributes(this.ShowEditableProperties, value); }
        }

        public WyPropertyGrid()
        {
            this.SetupBrowsableAttributes(true, false);
            this.ToolbarVisible = false;
        }

        /// <summary>
        /// Builds the filter from scratch. When both flags are false, the collection is empty.
        /// </summary>
        private void SetupBrowsableAttributes(bool properties, bool executables)
        {
            // Mono keeps a new value only once the grid holds one: reading it first makes one.
            _ = this.BrowsableAttributes;
            System.Collections.Generic.List<Attribute> l = new System.Collections.Generic.List<Attribute>();
            if (properties)
            {
                l.Add(WyEditableAttribute.Yes);
            }
            if (executables)
            {
                l.Add(WyExecutableAttribute.Yes);
            }
            this.BrowsableAttributes = new AttributeCollection(l.ToArray());
        }

        /// <summary>
        /// These rely on the grid's children sitting at indexes 0, 1 and 2 in this order.
        /// </summary>
        private Control DescriptionControl => this.Controls[0];
        private Control HotCommandsControl => this.Controls[1];
        private Control PropertyGridControl => this.Controls[2];

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Mono's PropertyGrid is built from other child controls than the ones placed here.
            if (Type.GetType("Mono.Runtime") != null) return;
            // Works from the bottom up. For example, a client height of 400, a description height
            // of 120 and a bottom margin of 3 put the description top at 277. If the commands
            // panel is hidden, the list then fills down to 277 minus its own bottom margin.
            int yOffset = this.ClientSize.Height;
            if (this.DescriptionControl.Visible)
            {
                this.DescriptionControl.Height = this._descriptionControlHeight;
                yOffset -= this.DescriptionControl.Height + this.DescriptionControl.Margin.Bottom;
                this.DescriptionControl.Top = yOffset;
            }
            if (this.HotCommandsControl.Visible)
            {
                yOffset -= this.HotCommandsControl.Height + this.HotCommandsControl.Margin.Bottom;
                this.HotCommandsControl.Top = yOffset;
            }
            this.PropertyGridControl.Height = yOffset - this.PropertyGridControl.Margin.Bottom;
        }
    }
}
