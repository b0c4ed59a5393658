/*
 * Exercises MenuExtender's radio groups and command IDs through real clicks on ToolStrip items. It
 * also covers the -1 default, the ignoring of lower values, and the converter the property grid
 * uses to show -1 as an empty field.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace SkinBuilder.Tests
{
    public class MenuExtenderTests
    {
        /// <summary>
        /// Checked is declared separately on ToolStripButton and on ToolStripMenuItem, not on
        /// ToolStripItem, hence the cast.
        /// </summary>
        private static bool IsChecked(ToolStripItem item)
        {
            return item is ToolStripButton ? ((ToolStripButton)item).Checked : ((ToolStripMenuItem)item).Checked;
        }

        [Fact]
        public void ClickInRadioGroupChecksOnlyTheClickedItem()
        {
            MenuExtender extender = new MenuExtender();
            // This group mixes buttons and a menu item, showing that grouping works across both
            // kinds.
            ToolStripItem a = new ToolStripButton("a"), b = new ToolStripMenuItem("b"), c = new ToolStripButton("c");
            ToolStripButton other = new ToolStripButton("other");
            foreach (ToolStripItem item in new[] { a, b, c })
            {
                extender.SetRadioGroup(item, 2);
            }
            extender.SetRadioGroup(other, 3);
            // An item in another group; clicks in group 2 must leave it checked.
            other.Checked = true;

            a.PerformClick();
            b.PerformClick();

            Assert.Equal(new[] { false, true, false, true }, new[] { IsChecked(a), IsChecked(b), IsChecked(c), other.Checked });
        }

        [Fact]
        public void ClickChecksEveryItemOfItsCommandIDAndUnchecksTheRestOfTheGroup()
        {
            MenuExtender extender = new MenuExtender(new Container());
            ToolStripMenuItem menu1 = new ToolStripMenuItem("1"), menu2 = new ToolStripMenuItem("2");
            ToolStripButton button1 = new ToolStripButton("1"), button2 = new ToolStripButton("2");
            ToolStripItem[] items = { menu1, button1, menu2, button2 };
            for (int i = 0; i < items.Length; i++)
            {
                extender.SetRadioGroup(items[i], 0);
                // i / 2 gives IDs 0, 0, 1, 1, pairing each menu item with the button after it, the
                // same way MainForm pairs a TAP's menu item and button.
                extender.SetCommandID(items[i], i / 2);
            }

            menu1.PerformClick();
            Assert.Equal(new[] { true, true, false, false }, new[] { menu1.Checked, button1.Checked, menu2.Checked, button2.Checked });

            button2.PerformClick();
            Assert.Equal(new[] { false, false, true, true }, new[] { menu1.Checked, button1.Checked, menu2.Checked, button2.Checked });
        }

        [Fact]
        public void ValuesBelowMinusOneAreIgnored()
        {
            MenuExtender extender = new MenuExtender();
            ToolStripButton button = new ToolStripButton();
            Assert.Equal(-1, extender.GetRadioGroup(button));
            Assert.Equal(-1, extender.GetCommandID(button));

            extender.SetRadioGroup(button, 4);
            // -2 is below -1 and is ignored, so the 4 set before it stays; the same holds for -7
            // below.
            extender.SetRadioGroup(button, -2);
            extender.SetCommandID(button, 5);
            extender.SetCommandID(button, -7);

            Assert.Equal(4, extender.GetRadioGroup(button));
            Assert.Equal(5, extender.GetCommandID(button));
        }

        [Fact]
        public void PropertyGridConverterShowsMinusOneAsBlank()
        {
            // The converter the property grid finds on the extended property.
            TypeConverterAttribute attribute = typeof(MenuExtender).GetMethod("GetRadioGroup").GetCustomAttribute<TypeConverterAttribute>();
            // The attribute carries only the converter's type name, so the type is resolved and
            // instantiated here.
            TypeConverter converter = (TypeConverter)Activator.CreateInstance(Type.GetType(attribute.ConverterTypeName));

            // Blank and -1 convert into each other, and other numbers pass through as text.
            Assert.Equal(-1, converter.ConvertFrom(""));
            Assert.Equal(12, converter.ConvertFrom("12"));
            Assert.Equal("", converter.ConvertTo(-1, typeof(string)));
            Assert.Equal("12", converter.ConvertTo(12, typeof(string)));
            Assert.Throws<FormatException>(() => converter.ConvertFrom("twelve"));
        }
    }
}
