/*
 * Tests SkinFile against a made-up TAP. The TAP has a screenshot definition, whose element lines
 * give names and template colours, and a default definition that gives the starting colours. Each
 * test builds a fresh SkinFile and checks one area. The areas are loading and its parse rules,
 * saving and the file layout, revert, undo and redo, the HSV adjustment, pixel lookup, and the
 * preview's remap table.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SkinBuilder.Tests
{
    // SkinFile reads its TAP files from Application.StartupPath, which under the test runner is
    // the test host's folder: each test writes a TAP of its own there and removes it afterwards.
    public class SkinFileTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own TAP name and its
        /// own temporary folder for skin files.
        /// </summary>
        private readonly string tap = "Test" + Guid.NewGuid().ToString("N");
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public SkinFileTests()
        {
            Directory.CreateDirectory(folder);
            // The tests expect three things to be skipped: the comment line, Broken with its
            // non-numeric part, and the repeated Background. That leaves three elements.
            File.WriteAllText(TapFile("Screenshot"),
                "// template\nBackground=8,8,248\nTitleForeground=248,248,8\nBroken=8,x,8\nStatusIcon=248,128,8\nBackground=16,16,16\n");
            File.WriteAllText(TapFile("Default"),
                "// TAP Skin Definitions\nBackground=16,24,64\nTitleForeground=255,255,255\nStatusIcon=0,200,80\n");
        }

        public void Dispose()
        {
            // Removes the TAP files from the startup folder, and the temporary folder with
            // everything saved into it.
            File.Delete(TapFile("Screenshot"));
            File.Delete(TapFile("Default"));
            Directory.Delete(folder, true);
        }

        private string TapFile(string kind)
        {
            return Path.Combine(Application.StartupPath, tap + "." + kind + ".mcf");
        }

        [Fact]
        public void NewSkinLoadsElementsTemplateColoursAndDefaultsAsUntitled()
        {
            SkinFile skin = new SkinFile(tap);

            // Element order follows the template file's order.
            Assert.Equal(new[] { "Background", "TitleForeground", "StatusIcon" }, skin.elementName);
            Assert.Equal(Color.FromArgb(248, 128, 8), skin.elementTemplateColor[2]);
            Assert.Equal(Color.FromArgb(0, 200, 80), skin.GetColor(2));
            Assert.Equal("Untitled", skin.FileTitle);
            Assert.False(skin.IsDirty);
        }

        [Fact]
        public void OpenTakesFirstValueAndKeepsColoursOfMissingOrBadLines()
        {
            string path = Path.Combine(folder, "Night.mcf");
            // The commented line is skipped and the first Background wins. TitleForeground has
            // only two parts and StatusIcon is absent, so both keep their default colours. The Red
            // set before loading is overwritten.
            File.WriteAllText(path, "//Background=1,1,1\nBackground=10,20,30\nBackground=40,50,60\nTitleForeground=1,2\n");
            SkinFile skin = new SkinFile(tap);
            skin.SetColor(0, Color.Red);

            Assert.True(skin.Load(path));

            Assert.Equal(Color.FromArgb(10, 20, 30), skin.GetColor(0));
            Assert.Equal(Color.FromArgb(255, 255, 255), skin.GetColor(1));
            Assert.Equal(Color.FromArgb(0, 200, 80), skin.GetColor(2));
            // The title is the file name without its extension.
            Assert.Equal("Night", skin.FileTitle);
            Assert.False(skin.IsDirty);
        }

        [Fact]
        public void SaveAsAndSaveWriteHeaderAndElementLinesAndClearHistory()
        {
            string path = Path.Combine(folder, "Day.mcf");
            SkinFile skin = new SkinFile(tap);
            skin.SetColor(1, Color.FromArgb(1, 2, 3));
            skin.SetColor(2, Color.FromArgb(4, 5, 6));
            // Undoing the StatusIcon change leaves a redo step, so the later checks can show that
            // saving drops it.
            skin.Undo();

            // Nothing is written into a missing folder, so the history and the name stay.
            Assert.ThrowsAny<IOException>(() => skin.Save(Path.Combine(folder, "missing", "Day.mcf")));
            Assert.True(skin.IsDirty && skin.CanRedo());
            Assert.Equal("Untitled", skin.FileTitle);

            skin.Save(path);

            // A header of two comment lines, the second naming the TAP, followed by one line per
            // element in template order.
            Assert.Equal(new[] { "// TAP Skin Definitions", "// " + tap, "Background=16,24,64",
                "TitleForeground=1,2,3", "StatusIcon=0,200,80" }, File.ReadAllLines(path));
            Assert.False(skin.IsDirty || skin.CanRedo());

            skin.SetColor(0, Color.FromArgb(7, 8, 9));
            // Without an argument Save writes to the file saved last; the third line of that file
            // is Background's.
            skin.Save();

            Assert.Equal("Background=7,8,9", File.ReadAllLines(path)[2]);
            Assert.False(skin.IsDirty);
        }

        [Fact]
        public void RevertReloadsTheSavedFileOrTheDefaults()
        {
            string path = Path.Combine(folder, "Day.mcf");
            SkinFile skin = new SkinFile(tap);
            skin.SetColor(0, Color.FromArgb(1, 1, 1));

            // With no file saved yet, Revert returns to the Default colours.
            skin.Revert();

            Assert.Equal(Color.FromArgb(16, 24, 64), skin.GetColor(0));

            skin.SetColor(0, Color.FromArgb(2, 2, 2));
            skin.Save(path);
            skin.SetColor(0, Color.FromArgb(3, 3, 3));

            // After a save, Revert reloads that file instead and leaves the scheme clean.
            skin.Revert();

            Assert.Equal(Color.FromArgb(2, 2, 2), skin.GetColor(0));
            Assert.False(skin.IsDirty);
        }

        [Fact]
        public void SetColorUndoesAndRedoesUnderTheElementName()
        {
            SkinFile skin = new SkinFile(tap);
            Assert.False(skin.Undo());
            Assert.False(skin.Redo());
            Assert.Equal("Undo", skin.GetUndoName());
            Assert.Equal("Redo", skin.GetRedoName());

            skin.SetColor(1, Color.FromArgb(9, 9, 9));
            Assert.True(skin.IsDirty);
            Assert.Equal("TitleForeground", skin.GetUndoName());

            Assert.True(skin.Undo());
            Assert.Equal(Color.FromArgb(255, 255, 255), skin.GetColor(1));
            Assert.Equal("TitleForeground", skin.GetRedoName());

            Assert.True(skin.Redo());
            Assert.Equal(Color.FromArgb(9, 9, 9), skin.GetColor(1));
            Assert.True(skin.CanUndo() && !skin.CanRedo());

            // A new change made after an undo discards the redo step.
            skin.Undo();
            skin.SetColor(0, Color.FromArgb(5, 5, 5));
            Assert.False(skin.CanRedo());
        }

        [Fact]
        public void AdjustHSVLeavesForegroundAndIconAloneAndUndoesAsOneStep()
        {
            SkinFile skin = new SkinFile(tap);

            // Background 16,24,64 has brightness 64: plus 200 wraps at 256 to 8.
            skin.AdjustHSV(0, 0, 200);

            Color shifted = skin.GetColor(0);
            // The HSV value is the largest channel, so it can be read back from the colour this
            // way.
            Assert.Equal(8, Math.Max(shifted.R, Math.Max(shifted.G, shifted.B)));
            Assert.Equal(Color.FromArgb(255, 255, 255), skin.GetColor(1));
            Assert.Equal(Color.FromArgb(0, 200, 80), skin.GetColor(2));
            Assert.Equal("Hue, saturation, brightness", skin.GetUndoName());

            Assert.True(skin.Undo());
            Assert.Equal(Color.FromArgb(16, 24, 64), skin.GetColor(0));
            // The whole adjustment was a single undo entry.
            Assert.False(skin.CanUndo());

            // Brightness 64 minus 100 wraps to 220.
            skin.AdjustHSV(0, 0, -100);
            shifted = skin.GetColor(0);
            Assert.Equal(220, Math.Max(shifted.R, Math.Max(shifted.G, shifted.B)));
        }

        [Fact]
        public void PixelLookupFindsTemplateColoursOnly()
        {
            SkinFile skin = new SkinFile(tap);

            // Only exact template colours match. A colour one unit off, black, and the ignored
            // second Background colour all give -1.
            Assert.Equal(0, skin.ConvertToColorElements(Color.FromArgb(8, 8, 248)));
            Assert.Equal(2, skin.ConvertToColorElements(Color.FromArgb(248, 128, 8)));
            Assert.Equal(-1, skin.ConvertToColorElements(Color.FromArgb(8, 8, 249)));
            Assert.Equal(-1, skin.ConvertToColorElements(Color.FromArgb(0, 0, 0)));
            Assert.Equal(-1, skin.ConvertToColorElements(Color.FromArgb(16, 16, 16)));
        }

        [Fact]
        public void RemapTableMapsTemplateToScreenColoursAndIsRefreshedInPlace()
        {
            SkinFile skin = new SkinFile(tap);
            ColorMap[] table = null;
            skin.GetColorMapArray(ref table);
            ColorMap[] first = table;

            // A null table is replaced by a new one with one entry per element.
            Assert.Equal(3, table.Length);
            Assert.Equal(Color.FromArgb(16, 24, 64), table[0].NewColor);

            skin.SetColor(0, Color.FromArgb(255, 130, 7));
            skin.GetColorMapArray(ref table);

            // A table that is not null is refilled in place rather than replaced.
            Assert.Same(first, table);
            // The table holds 252,128,4 for the 255,130,7 that was set; here each channel dropped
            // to the multiple of four below it. OldColor stays the template colour.
            Assert.Equal(Color.FromArgb(252, 128, 4), table[0].NewColor);
            Assert.Equal(Color.FromArgb(8, 8, 248), table[0].OldColor);
        }
    }
}
