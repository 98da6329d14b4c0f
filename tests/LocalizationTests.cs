/*
 * Checks that scheduler texts, and the descriptions on AppointmentField properties, read their
 * built-in English by default and switch to a ResourceManager once one is assigned to
 * Strings.ResourceManager. TextResources answers only from its dictionary and gives null for any
 * other name, so the test can translate one key while leaving another untranslated. Because
 * Strings.ResourceManager is static and shared, the test resets it in a finally block and the
 * assembly runs tests one at a time.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using C1.Win.C1Schedule;
using C1.Win.C1Schedule.Extended.Localization;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class LocalizationTests
    {
        /// <summary>
        /// GetString returns null for any name missing from Texts, and the test expects that null
        /// to fall back to the default English text.
        /// </summary>
        private class TextResources : ResourceManager
        {
            public readonly Dictionary<string, string> Texts = new Dictionary<string, string>();

            public override string GetString(string name, CultureInfo culture)
            {
                string text;
                return Texts.TryGetValue(name, out text) ? text : null;
            }
        }

        [Fact]
        public void StringsAndDescriptionsComeFromTheResourceManagerElseTheDefault()
        {
            // The attribute is fetched once, before the swap, and read again after it, so its
            // Description is expected to look up the resource text on every read.
            var description = (DescriptionAttribute)typeof(AppointmentField).GetProperty("Visible")
                .GetCustomAttributes(typeof(DescriptionAttribute), false)[0];
            Assert.Equal("Today", Strings.AgendaView.Today);
            Assert.Equal("Whether field is visible to end-user.", description.Description);
            var resources = new TextResources();
            resources.Texts["AgendaView.Today"] = "Heute";
            resources.Texts["AppointmentField.Visible"] = "Sichtbar";
            Strings.ResourceManager = resources;
            try
            {
                Assert.Equal("Heute", Strings.AgendaView.Today);
                // TableView.Today has no entry in Texts, so this checks the per-key fallback while
                // AgendaView.Today is translated.
                Assert.Equal("Today", Strings.TableView.Today);
                Assert.Equal("Sichtbar", description.Description);
            }
            finally
            {
                // Setting null restores the defaults, so later tests are not left with the German
                // texts.
                Strings.ResourceManager = null;
            }
        }
    }
}
