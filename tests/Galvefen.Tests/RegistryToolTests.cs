/*
 * Covers how RegistryTool saves, loads and deletes values under CurrentUser in its own key, which
 * BoardTest does not reset. LoadConfig picks the type it returns from its default argument and
 * returns that default when a key or value is missing or cannot be read as that type. Text loaded
 * as a number is read leniently.
 */
using Galvefen;
using Microsoft.Win32;
using Xunit;

namespace Galvefen.Tests
{
    public class RegistryToolTests
    {
        const string App = "GALVEFEN_TESTS";

        [Fact]
        public void SavedValuesLoadByTypeUnderCurrentUserAndDeleteBackToDefaults()
        {
            RegistryTool.SaveConfig(App, "Saved", "Name", "panel");
            RegistryTool.SaveConfig(App, "Saved", "Minutes", 42);
            RegistryTool.SaveConfig(App, "Saved", "Active", true);
            RegistryTool.SaveConfig(App, "Saved", "Mac", new byte[] { 1, 2, 3 });

            // The overload with no hive reads the same CurrentUser values as the one given
            // Registry.CurrentUser explicitly.
            Assert.Equal("panel", RegistryTool.LoadConfig(Registry.CurrentUser, App, "Saved", "Name", ""));
            Assert.Equal(42, RegistryTool.LoadConfig(App, "Saved", "Minutes", 0));
            Assert.True(RegistryTool.LoadConfig(App, "Saved", "Active", false));
            Assert.Equal(new byte[] { 1, 2, 3 }, RegistryTool.LoadConfig(App, "Saved", "Mac", new byte[0]));

            // Deleting one value leaves the other values in the key in place.
            RegistryTool.DeleteSubKeyValue(Registry.CurrentUser, App, "Saved", "Minutes");
            Assert.Equal(7, RegistryTool.LoadConfig(App, "Saved", "Minutes", 7));
            Assert.Equal("panel", RegistryTool.LoadConfig(App, "Saved", "Name", ""));
        }

        [Fact]
        public void MissingKeysAndValuesGiveTheDefaults()
        {
            byte[] none = { 9 };
            Assert.Equal("x", RegistryTool.LoadConfig(App, "NoSuchKey", "Name", "x"));
            Assert.Equal(10, RegistryTool.LoadConfig(App, "NoSuchKey", "Minutes", 10));
            Assert.True(RegistryTool.LoadConfig(App, "NoSuchKey", "Active", true));
            // The default array itself is returned, not a copy, so Assert.Same holds.
            Assert.Same(none, RegistryTool.LoadConfig(App, "NoSuchKey", "Mac", none));

            RegistryTool.SaveConfig(App, "Mixed", "Present", 1);
            Assert.Equal(5, RegistryTool.LoadConfig(App, "Mixed", "Absent", 5));
            // Deleting an absent value, or a value under a key that does not exist, throws
            // nothing.
            RegistryTool.DeleteSubKeyValue(Registry.CurrentUser, App, "Mixed", "Absent");
            RegistryTool.DeleteSubKeyValue(Registry.CurrentUser, App, "NoSuchKey", "Name");
        }

        [Fact]
        public void TextValuesLoadLenientlyAsNumbersAndNeverAsBytes()
        {
            RegistryTool.SaveConfig(App, "Text", "Minutes", "1,500 min");
            RegistryTool.SaveConfig(App, "Text", "Mac", "010203");
            RegistryTool.SaveConfig(App, "Text", "Skipped", null);

            // "1,500 min" skips the comma and stops at the space, giving 1500.
            Assert.Equal(1500, RegistryTool.LoadConfig(App, "Text", "Minutes", 0));
            byte[] none = { 9 };
            // Hex text is never turned into bytes; the default instance comes back.
            Assert.Same(none, RegistryTool.LoadConfig(App, "Text", "Mac", none));
            // A value saved as null loads as the default.
            Assert.Equal("d", RegistryTool.LoadConfig(App, "Text", "Skipped", "d"));
        }
    }
}
