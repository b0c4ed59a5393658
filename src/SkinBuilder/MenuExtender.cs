/*
 * Adds two integer properties, CommandID and RadioGroup, to ToolStripButtons and to
 * ToolStripMenuItems whose Owner is not a MenuStrip, keeping one value per item in two
 * dictionaries keyed by the item. The designer reads and writes these values through the Get/Set
 * pairs, where -1 means none and lower values are ignored. The first assignment that stores an
 * item also subscribes CheckMe to that item's Click event. On a click, CheckMe unchecks every item
 * in the clicked item's radio group, checks every item with its command ID, and then checks the
 * clicked item. A nested converter shows -1 as a blank string in the property grid and turns blank
 * input back into -1.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Globalization;

namespace SkinBuilder
{
    /// <summary>
    /// These attributes make the designer call the matching Get and Set methods and show their
    /// values as properties on each item that CanExtend accepts.
    /// </summary>
    [ProvideProperty("CommandID", typeof(ToolStripItem))]
    [ProvideProperty("RadioGroup", typeof(ToolStripItem))]
    public class MenuExtender : Component, IExtenderProvider
    {
        private IContainer components;

        // The groups and commandIDs dictionaries store the 
        // radio-button settings for each ToolStripItem.
        private Dictionary<ToolStripItem, int> groups =
            new Dictionary<ToolStripItem, int>();
        /// <summary>
        /// Because keys are item instances, each item has at most one entry per dictionary, and an
        /// entry holding -1 still counts as membership when CheckMe runs.
        /// </summary>
        private Dictionary<ToolStripItem, int> commandIDs =
            new Dictionary<ToolStripItem, int>();


        #region Constructor
        // Initialization code

        public MenuExtender(IContainer container)
        {
            // Adding this component to the container ties its disposal to the container's owner,
            // such as a form.
            container.Add(this);
            InitializeComponent();
        }

        public MenuExtender()
        {
            InitializeComponent();
        }

        #endregion

        #region IExtenderProvider Members

        /// <summary>
        /// The designer asks this for each component to decide whether to show the two extra
        /// properties on it.
        /// </summary>
        bool IExtenderProvider.CanExtend(Object extendee)
        {
            if (extendee is ToolStripButton)
            {
                return true;
            }

            if (extendee is ToolStripMenuItem)
            {
                ToolStripMenuItem item = extendee as ToolStripMenuItem;
                // Menu items owned directly by a MenuStrip are refused, while items in drop-downs
                // and items with a null Owner are accepted.
                if (!(item.Owner is MenuStrip))
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Extended Properties

        [Category("Behavior")]
        [DefaultValue(typeof(Int32), "-1")]
        [Description("Assign an Integer greater than -1 to group MenuItems by number. -1 indicates no group.")]
        [ExtenderProvidedProperty()]
        [TypeConverter(typeof(RadioGroupConverter))]
        public int GetRadioGroup(ToolStripItem target)
        {
            if (groups.ContainsKey(target))
            {
                return groups[target];
            }
            else
            {
                // Reading an unknown item stores -1 for it, so a read alone creates an entry.
                // Because the setter attaches the Click handler only when it adds an entry, an
                // item that is read before its first set gets no handler from that set.
                groups.Add(target, -1);
                return -1;
            }
        }

        public void SetRadioGroup(ToolStripItem target, int value)
        {
            // Values below -1 are dropped, and any stored value stays unchanged.
            if (value < -1) { return; }
            if (groups.ContainsKey(target))
            {
                groups[target] = value;
            }
            else
            {
                groups.Add(target, value);

                // Attach a click event to the ToolStripItems that have
                // been grouped, so that their radio-behavior works.
                target.Click += new EventHandler(CheckMe);
            }
        }

        /// <summary>
        /// This property uses the same description and converter as RadioGroup, so command IDs also
        /// show -1 as blank.
        /// </summary>
        [Category("Behavior")]
        [DefaultValue(typeof(Int32), "-1")]
        [Description("Assign an Integer greater than -1 to group MenuItems by number. -1 indicates no group.")]
        [ExtenderProvidedProperty()]
        [TypeConverter(typeof(RadioGroupConverter))]
        public int GetCommandID(ToolStripItem target)
        {
            if (commandIDs.ContainsKey(target))
            {
                return commandIDs[target];
            }
            else
            {
                commandIDs.Add(target, -1);
                return -1;
            }
        }

        public void SetCommandID(ToolStripItem target, int value)
        {
            if (value < -1) { return; }
            if (commandIDs.ContainsKey(target))
            {
                commandIDs[target] = value;
            }
            else
            {
                commandIDs.Add(target, value);
                // An item given both a radio group and a command ID gets CheckMe attached once by
                // each setter, so a click runs it twice with the same end state.
                target.Click += new EventHandler(CheckMe);
            }
        }

        #endregion

        // This method handles all the Click events for items
        // in a radio group or command group.
        private void CheckMe(Object sender, EventArgs e)
        {
            // The cast assumes the sender is a ToolStripItem, which holds because only the setters
            // attach this handler.
            ToolStripItem currentItem = (ToolStripItem)sender;

            if (groups.ContainsKey(currentItem))
            {
                // Example: with A and B in group 1 and C in group 2, clicking A unchecks A and B
                // and leaves C alone.
                foreach (KeyValuePair<ToolStripItem, int> i in groups)
                {
                    // Items stored with -1 share that value too, so clicking one of them unchecks
                    // every other item stored with -1.
                    if (i.Value.Equals(groups[currentItem]))
                    {
                        if (i.Key is ToolStripButton)
                        {
                            ((ToolStripButton)i.Key).Checked = false;
                        }
                        else if (i.Key is ToolStripMenuItem)
                        {
                            ((ToolStripMenuItem)i.Key).Checked = false;
                        }
                    }
                }
            }

            // This loop runs after the unchecking, so an item that is both in the clicked item's
            // group and has its command ID ends up checked.
            if (commandIDs.ContainsKey(currentItem))
            {
                foreach (KeyValuePair<ToolStripItem, int> i in commandIDs)
                {
                    if (i.Value.Equals(commandIDs[currentItem]))
                    {
                        if (i.Key is ToolStripButton)
                        {
                            ((ToolStripButton)i.Key).Checked = true;
                        }
                        else if (i.Key is ToolStripMenuItem)
                        {
                            ((ToolStripMenuItem)i.Key).Checked = true;
                        }
                    }
                }
            }

            // The clicked item is checked last because the group loop has just unchecked it. Only
            // buttons and menu items are handled, since ToolStripItem has no Checked property.
            if (currentItem is ToolStripButton)
            {
                ((ToolStripButton)currentItem).Checked = true;
            }
            else if (currentItem is ToolStripMenuItem)
            {
                ((ToolStripMenuItem)currentItem).Checked = true;
            }

        }

        #region Cleanup

        protected override void Dispose(bool disposing)
        {
            // The only thing components holds is the container created in InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        // Embedded TypeConverter implementation.
        private class RadioGroupConverter : TypeConverter
        {
            public override bool CanConvertFrom(ITypeDescriptorContext context, System.Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }
                else
                {
                    return base.CanConvertFrom(context, sourceType);
                }
            }

            /// <summary>
            /// Blank text becomes -1. Any other text goes through Int32.Parse, which ignores the
            /// culture argument and throws on text that is not a number.
            /// </summary>
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                if (value is string)
                {
                    if (value.Equals(string.Empty) || value.ToString() == "")
                    {
                        return -1;
                    }
                    else
                    {
                        return Int32.Parse(value.ToString());
                    }
                }
                else
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }

            public override bool CanConvertTo(ITypeDescriptorContext context, System.Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    return true;
                }
                else
                {
                    return base.CanConvertTo(context, destinationType);
                }
            }

            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // Example: 3 is shown as "3" and -1 as an empty string, which ConvertFrom maps
                    // back to -1.
                    if (value.ToString() == "-1")
                    {
                        return string.Empty;
                    }
                    else
                    {
                        return value.ToString();
                    }
                }
                else
                {
                    return base.ConvertTo(context, culture, value, destinationType);
                }
            }
        }
    }
}
